using System.Collections.Generic;

/// <summary>
/// The order of the spare costumes: higher quality first, then by XmlDress id (item_id), then by
/// etid. A costume with no XmlDress row counts as quality 0.
/// </summary>
public class EquipDressValueComparer : IComparer<EquipDressValue>
{
    public static IComparer<EquipDressValue> Instance = new EquipDressValueComparer();

    public int Compare(EquipDressValue a, EquipDressValue b)
    {
        int result = Quality(b).CompareTo(Quality(a));
        if (result == 0)
        {
            result = a.item_id.CompareTo(b.item_id);
        }
        if (result == 0)
        {
            result = a.etid.CompareTo(b.etid);
        }
        return result;
    }

    private static int Quality(EquipDressValue dress)
    {
        XmlDress xmlDress = XmlModel.Get<XmlDress>(dress.item_id);
        return xmlDress == null ? 0 : xmlDress.quality;
    }
}
