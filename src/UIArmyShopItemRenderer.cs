/*
 * Shows one family-shop entry and turns the exchange button into a purchase event, handling two
 * data types. A FamilyShopListValue raises "Buy_family_fine" and a FamilyShopListCommonValue
 * raises "Buy_family_common". CommitData picks the ChangeAllValue overload by type. OnExchange
 * builds an ASObject with item_id, num and the item as reward, and adds nlevel for the common
 * kind. The widgets are public fields that must be set on the prefab, because Start only wires the
 * events.
 */
using UnityEngine;

public class UIArmyShopItemRenderer : UIItemRenderer
{
    public UILabel itemName;		//表现用
    public UIGoodsItemRenderer item; //表现用
    public UILabel dedicationLabel;//表现用
    public UILabel surplusLabel;	//表现用，剩余数量
    public UIButton exchangeBtn;	//表现用
    private GameObject atlas;

    protected override void Start()
    {
        base.Start();
        EventDelegate.Add(exchangeBtn.onClick, OnExchange);
        // Clicks on the item icon come back through OnShowItem, which opens the item's details.
        item.eventHandler = OnShowItem;
    }


    private void OnExchange()
    {
        AudioManager.PlayButtonSound();
        if (mData is FamilyShopListValue)
        {
            FamilyShopListValue val = mData as FamilyShopListValue;
            ASObject param = new ASObject();
            param["item_id"] = val.id;
            param["num"] = val.num;
            param["reward"] = val.ToValue();
            eventHandler("Buy_family_fine", param);
        }
        else if (mData is FamilyShopListCommonValue)
        {
            FamilyShopListCommonValue val = mData as FamilyShopListCommonValue;
            ASObject param = new ASObject();
            param["item_id"] = val.id;
            param["num"] = val.num;
            param["nlevel"] = val.need_level;
            param["reward"] = val.ToValue();
            eventHandler("Buy_family_common", param);
        }

    }


    protected override void CommitData()
    {
        if (mData != null)
        {
            if (mData is FamilyShopListValue)
            {

                ChangeAllValue(mData as FamilyShopListValue);
            }
            else if (mData is FamilyShopListCommonValue)
            {
                ChangeAllValue(mData as FamilyShopListCommonValue);

                // If the shop level is below the item's need_level, the remaining-count text is
                // replaced. For example, need_level 3 with now_level 2 shows "帮派商店3级开放". The
                // button state is still taken from can_buy.
                if ((mData as FamilyShopListCommonValue).need_level > (mData as FamilyShopListCommonValue).now_level)
                {
                    surplusLabel.text = "帮派商店" + (mData as FamilyShopListCommonValue).need_level + "级开放";
                }
            }
            
        }
    }

    private void ChangeAllValue(FamilyShopListValue val)
    {
        item.Data = val.ToValue();
        dedicationLabel.text = "消耗贡献:" + val.price;
        surplusLabel.text = "帮派今日还剩" + val.limit + "件";
        exchangeBtn.isEnabled = true;
    }

    private void ChangeAllValue(FamilyShopListCommonValue val)
    {
        item.Data = val.ToValue();
        dedicationLabel.text = "[ffff00]贡献[-]:" + val.price;
        // The count is what remains for today, so limit 5 with buy_num 2 shows 3.
        surplusLabel.text = "你今日还可以换" + (val.limit - val.buy_num) + "次";
        if (val.can_buy == 1)
        {
            exchangeBtn.isEnabled = true;
        }
        else
        {
            exchangeBtn.isEnabled = false;
        }
        return;
    }

    private void OnShowItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
