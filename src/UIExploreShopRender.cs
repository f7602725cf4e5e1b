/*
 * Renders one explore shop entry. CommitData splits the entry's exchange string into a kind, an id
 * and a count, and turns kind and id into an item value for the goods renderer. It shows the count
 * and the cost, and fetches the description from the config table that matches the item's value
 * class. Exchange sends "ClickExchange" with the entry.
 */
using UnityEngine;

// 探索商店渲染器
public class UIExploreShopRender : UIItemRenderer 
{
    private UILabel mNeed = null;
    private UILabel mNumber = null;
    private UILabel mDescription = null;
    private UIGoodsItemRenderer mItem = null;

	protected override void Start()
    {
        mItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Item");
        mNeed = UnityHelper.GetLabel(transform, "Need");
        mNumber = UnityHelper.GetLabel(mItem, "Label");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        UIButton exchange = UnityHelper.GetButton(transform, "Exchange");
        EventDelegate.Add(exchange.onClick, OnClickExchange);
        base.Start();
    }

    protected override void CommitData()
    {
        XmlExploreShop value = mData as XmlExploreShop;
        if (value != null)
        {
            // At least three comma-separated fields are required: "3,1001,5" gives bid 3, id 1001
            // and count "5". With fewer fields the row keeps its old content, and a non-numeric
            // first or second field makes int.Parse throw.
            string[] reward = value.exchage_things.Split(',');
            if (reward.Length < 3)
            {
                return;
            }

            ResourceValue resource = new ResourceValue();
            resource.bid = int.Parse(reward[0]);
            resource.id = int.Parse(reward[1]);
            // The count is displayed as the raw third field, without parsing.
            mNumber.text = "数量:" + reward[2];
            mNeed.text = value.exchange_cost.ToString();
            // The bid selects which value class is built, and that class then drives both the item
            // icon and the description lookup below.
            object itemValue = resource.ToValueByBID();
            mItem.Data = itemValue;
            mDescription.text = GetDescription(itemValue);
        }
    }

    /// <summary>
    /// Tests the value against five item classes in turn and returns the info of the matching
    /// config entry. Any other value gives an empty string.
    /// </summary>
    private string GetDescription(object value)
    {
        if (value is DirectValue)
        {
            DirectValue direct = value as DirectValue;
            XmlItemDirect conf = XmlModel.Get<XmlItemDirect>(direct.item_id);
            return conf.info;
        }

        if (value is TreasureValue)
        {
            TreasureValue treasure = value as TreasureValue;
            XmlItemTreasure conf = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
            return conf.info;
        }

        if (value is TreasureFragmentValue)
        {
            TreasureFragmentValue fragment = value as TreasureFragmentValue;
            XmlItemTreasureFragment conf = XmlModel.Get<XmlItemTreasureFragment>(fragment.item_id);
            return conf.info;
        }

        if (value is EquipValue)
        {
            EquipValue equip = value as EquipValue;
            XmlItemArm conf = XmlModel.Get<XmlItemArm>(equip.item_id);
            return conf.info;
        }

        if (value is HeroValue)
        {
            HeroValue hero = value as HeroValue;
            XmlHero conf = XmlModel.Get<XmlHero>(hero.hero_id);
            return conf.info;
        }

        return string.Empty;
    }

	//点击兑换
	void OnClickExchange()
	{
		if (eventHandler != null)
		{
		    eventHandler("ClickExchange", mData);
		}
	}
}
