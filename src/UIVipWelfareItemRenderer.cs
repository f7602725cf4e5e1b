/*
 * Reward cell for the VIP welfare list that wraps a goods item renderer. Start instantiates the
 * GoodsItemRenderer prefab as a child before base.Start. CommitData converts the ResourceValue
 * with ToValueByBID and passes it to that child. The child's clickGoodsItem events open item
 * details through UIGoodsItemRenderer.ShowItem.
 */
using UnityEngine;

public class UIVipWelfareItemRenderer : UIItemRenderer
{
    UIGoodsItemRenderer itemRenderer;

	protected override void Start () 
    {
        // InitView runs before base.Start so that itemRenderer exists for any CommitData that
        // follows. A commit made earlier is skipped by the null check.
        InitView();
        base.Start();      
	}

    void Update()
    {
           
    }

    void InitView()
    {
        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        itemRenderer = go.GetComponent<UIGoodsItemRenderer>();
    }

    protected override void CommitData()
    {
        base.CommitData();
        ResourceValue data = (ResourceValue)mData;
        if (data != null && itemRenderer != null)
        {
            itemRenderer.Data = data.ToValueByBID();
            itemRenderer.eventHandler = OnClickItem;
        }
    }

    void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data!=null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
