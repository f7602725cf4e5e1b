using System.Reflection;
using UnityEngine;

/// <summary>
/// The icon of one goods value (hero, equipment, item ...): its name shows on the "Name" label, and a
/// click raises ITEM_CLICK with the value.
/// </summary>
public class UIGoodsItemRenderer : UIItemRenderer
{
    public const string ITEM_CLICK = "clickGoodsItem";

    /// <summary>
    /// Tells the player what the goods is: its name floats over the screen.
    /// </summary>
    public static void ShowItem(object data)
    {
        LabelAlert.Show(GetName(data));
    }

    protected override void CommitData()
    {
        UnityHelper.GetLabel(this, "Name").text = GetName(mData);
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler(ITEM_CLICK, mData);
        }
    }

    /// <summary>
    /// The value's public name field when it has one, else its text.
    /// </summary>
    private static string GetName(object data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        FieldInfo field = data.GetType().GetField("name");
        object name = field == null ? null : field.GetValue(data);
        return name != null ? name.ToString() : data.ToString();
    }
}
