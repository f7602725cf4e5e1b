using System.Collections.Generic;

/// <summary>
/// One draw kind of the luxury draw (LuxuryDrawVO.item): its cost, the points it gives and its cells,
/// each a goods value whose tid marks it as drawn.
/// </summary>
public class LuxuryDrawItem
{
    public int type;
    public int point;
    public ResourceValue consume;
    public List<ResourceValue> list;
}
