/*
 * Renders one damage-to-reward conversion row. The row has a label stating how much damage
 * converts into one reward and a goods icon, created in Start as a child, showing that reward.
 * CommitData reads "need" and "damger" from an ASObject.
 */
using UnityEngine;
using System;

public class DragonBossBattleLabelItemRenderer : UIItemRenderer
{
    private UILabel mLblDesc;
    private UIGoodsItemRenderer mItem;
	protected override void Start()
	{
        GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = new Vector3(200, 0);
        go.transform.localScale = Vector3.one;

        mItem=go.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mItem, "Name").gameObject.SetActive(false);
        mItem.eventHandler = new TypeEventHandler(OnClickItem);

        mLblDesc = UnityHelper.GetLabel(transform, "Label");
		base.Start();
	}

    private void OnClickItem(string type,object data)
    {
        // Clicks on an icon with no data are ignored.
        if (data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        ASObject obj = (ASObject)mData;
        int need = (int)obj["need"];
        decimal s = 0;
        string sh = string.Empty;
        // At 10000 or more, damage is shown in units of 万 rounded to a whole unit. Math.Round
        // rounds halves to even, so 12000 shows as 1万 and 25000 as 2万.
        if (need >= 10000)
        {
            s = Math.Round((decimal)need / 10000, 0);
            sh = "万";
        }
        else
        {
            s = (decimal) need;
        }
        mLblDesc.text = "[BCA672]每造成[-]"+s+sh+"[BCA672]点伤害可以转换为：";
        mLblDesc.MakePixelPerfect();
        string damager = (string)obj["damger"];
        // "damger" is read as comma-separated bid,id,num, so "1,5,100" gives bid 1, id 5 and num
        // 100. Fewer than three parts throws.
        string[] dgs=damager.Split(',');
        ResourceValue value=new ResourceValue();
        value.id = int.Parse(dgs[1]);
        value.num = int.Parse(dgs[2]);
        value.bid = int.Parse(dgs[0]);
        mItem.Data = value.ToValueByBID();
    }
}
