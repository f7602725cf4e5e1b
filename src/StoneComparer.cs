using System.Collections;

/// <summary>
/// StoneValueComparer's order for the rune stones of a ListCollection.
/// </summary>
public class StoneComparer : IComparer
{
    public static readonly StoneComparer Instance = new StoneComparer();

    public int Compare(object valueA, object valueB)
    {
        return StoneValueComparer.Instance.Compare((StoneValue)valueA, (StoneValue)valueB);
    }
}
