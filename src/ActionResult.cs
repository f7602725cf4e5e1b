using ProtoBuf;

/// <summary>
/// The outcome part of a server reply: result 1 is success, msg the text for the player. A reply carries
/// it under "actionResult", or at its own top level.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class ActionResult
{
    public int result;
    public int status;
    public string msg;
    public int cold_time;

    public enum Type
    {
        LABEL,
        ALERT,
    }

    /// <summary>
    /// Shows nothing; the callers show the message themselves where they want it.
    /// </summary>
    public static bool Check(object result)
    {
        return Check(result, false);
    }

    /// <summary>
    /// On failure with showAlert, the message goes to an Alert.
    /// </summary>
    public static bool Check(object result, bool showAlert)
    {
        return Check(result, showAlert, false);
    }

    /// <summary>
    /// On failure the message goes to an Alert (ALERT) or a LabelAlert (LABEL).
    /// </summary>
    public static bool Check(object result, Type alertType)
    {
        return Check(result, alertType == Type.ALERT, alertType == Type.LABEL);
    }

    /// <summary>
    /// result: an ActionResult, or an ASObject holding its fields. On failure the message goes to an Alert
    /// (showAlert) or else to a LabelAlert (showLabel). The one caller of this form (TacticsModel) shows the
    /// success message itself and has no failure branch, so the third flag is read as the failure label.
    /// </summary>
    public static bool Check(object result, bool showAlert, bool showLabel)
    {
        ActionResult value = result as ActionResult;
        if (value == null)
        {
            value = ObjectHelper.Get<ActionResult>(result);
        }
        if (value.result == 1)
        {
            return true;
        }
        if (showAlert)
        {
            Alert.Show(value.msg);
        }
        else if (showLabel)
        {
            LabelAlert.Show(value.msg);
        }
        return false;
    }
}
