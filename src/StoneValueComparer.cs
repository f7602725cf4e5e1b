using System.Collections.Generic;

/// <summary>
/// Orders rune stones: higher level first, then by XmlFushi id, then by etid.
/// </summary>
public class StoneValueComparer : IComparer<StoneValue>
{
    public static readonly StoneValueComparer Instance = new StoneValueComparer();

    public int Compare(StoneValue valueA, StoneValue valueB)
    {
        if (valueA.level != valueB.level)
        {
            return valueB.level.CompareTo(valueA.level);
        }
        if (valueA.item_id != valueB.item_id)
        {
            return valueA.item_id.CompareTo(valueB.item_id);
        }
        return valueA.etid.CompareTo(valueB.etid);
    }
}
