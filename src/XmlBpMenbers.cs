using System;
using System.Reflection;

/// <summary>
/// Config-table row: the guild member caps by guild level, columns lv1, lv2, ...
/// </summary>
public class XmlBpMenbers
{
    public int[] lv;

    /// <summary>
    /// The column named fieldName: a field of that name, or for a numbered column ("lv3") the element
    /// of the array field named by the text before the number; null when there is none.
    /// </summary>
    public object GetValue(string fieldName)
    {
        FieldInfo field = GetType().GetField(fieldName);
        if (field != null)
        {
            return field.GetValue(this);
        }
        int k = fieldName.Length;
        while (k > 0 && char.IsDigit(fieldName[k - 1]))
        {
            k--;
        }
        int number;
        if (k == fieldName.Length || !int.TryParse(fieldName.Substring(k), out number))
        {
            return null;
        }
        field = GetType().GetField(fieldName.Substring(0, k));
        Array values = field == null ? null : field.GetValue(this) as Array;
        if (values == null || number < 1 || number > values.Length)
        {
            return null;
        }
        return values.GetValue(number - 1);
    }
}
