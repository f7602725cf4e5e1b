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
    /// The goods' name from its table (equipment, treasure, item, dress, hero, stone, resource), with its count
    /// where it has one; else the value's own name field, else its text.
    /// </summary>
    private static string GetName(object data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        string name = null;
        int count = 0;
        if (data is EquipValue)
        {
            name = TableName(XmlModel.Get<XmlItemArm>(((EquipValue)data).item_id));
        }
        else if (data is TreasureValue)
        {
            name = TableName(XmlModel.Get<XmlItemTreasure>(((TreasureValue)data).item_id));
        }
        else if (data is EquipDressValue)
        {
            name = TableName(XmlModel.Get<XmlDress>(((EquipDressValue)data).item_id));
        }
        else if (data is DirectValue)
        {
            name = TableName(XmlModel.Get<XmlItemDirect>(((DirectValue)data).item_id));
            count = ((DirectValue)data).num;
        }
        else if (data is HeroValue)
        {
            HeroValue hero = (HeroValue)data;
            name = string.IsNullOrEmpty(hero.hero_name) ? TableName(XmlModel.Get<XmlHero>(hero.hero_id)) : hero.hero_name;
        }
        else if (data is StoneValue)
        {
            name = TableName(XmlModel.Get<XmlFushi>(((StoneValue)data).item_id));
        }
        else if (data is ResourceValue)
        {
            ResourceValue resource = (ResourceValue)data;
            object goods = resource.ToValue();
            name = goods == null || goods == data ? TableName(XmlModel.Get<XmlResourceBaseCell>(resource.id)) : GetName(goods);
            count = goods is DirectValue ? 0 : resource.num;
        }
        if (name == null)
        {
            name = TableName(data) ?? data.ToString();
        }
        return count > 0 ? name + " x" + count : name;
    }

    private static string TableName(object row)
    {
        FieldInfo field = row == null ? null : row.GetType().GetField("name");
        object name = field == null ? null : field.GetValue(row);
        return name == null ? null : name.ToString();
    }
}
