using System.Collections.Generic;

/// <summary>
/// Orders the formation browser: composed formations (combine 1) before the ones still in
/// fragments, each in XmlFormation id order.
/// </summary>
public class TacticsValueComparer : IComparer<TacticsValue>
{
    public static readonly TacticsValueComparer Instance = new TacticsValueComparer();

    public int Compare(TacticsValue valueA, TacticsValue valueB)
    {
        if (valueA.combine != valueB.combine)
        {
            return valueB.combine.CompareTo(valueA.combine);
        }
        return valueA.fid.CompareTo(valueB.fid);
    }
}
