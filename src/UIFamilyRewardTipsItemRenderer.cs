/*
 * Shows one reward tier: a title taken from the "lv" entry of an ASObject and a grid of goods
 * icons built from its "rewardList" ArrayList. CommitData rebuilds the grid on every call. It
 * clears the old icons, creates an icon from the GoodsItemRenderer prefab for each reward, and
 * asks the grid to reposition. Icon clicks open item details through OnShowItem.
 */
using UnityEngine;
using System.Collections;

public class UIFamilyRewardTipsItemRenderer : UIItemRenderer
{
    public UILabel titleLabel;

    public UIGrid itemGrid;

    protected override void CommitData()
    {
        if (mData != null)
        {
            int lv = (int)((ASObject)mData)["lv"];
            // An lv of 0 shows "初始奖励", and an lv of 5 shows "5级奖励".
            if(lv == 0)
            {
                titleLabel.text = "初始奖励";
            }
            else
            {
                titleLabel.text = ((ASObject)mData)["lv"] + "级奖励";
            }
            ArrayList rewards = ((ASObject)mData)["rewardList"] as ArrayList;

            GameObject goodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
            ClearGrid();
            for (int i = 0; i < rewards.Count; i++)
            {
                GameObject icon = GameObject.Instantiate(goodsItemRenderer) as GameObject;
                icon.transform.parent = itemGrid.transform;
                // Setting the parent keeps the world scale, so localScale is reset to one to size
                // the icon as it is in the prefab.
                icon.transform.localScale = Vector3.one;

                UIGoodsItemRenderer renderer = icon.GetComponent<UIGoodsItemRenderer>();
                renderer.eventHandler = OnShowItem;
                renderer.Data = rewards[i];
            }
            // This tells the grid to lay out the new children on its next update.
            itemGrid.repositionNow = true;
        }

    }

    private void ClearGrid()
    {
        if (itemGrid.GetChildList().Count > 0)
        {
            for (int i = 0; i < itemGrid.GetChildList().Count; i++)
            {
                Transform child = itemGrid.GetChild(i);
                itemGrid.RemoveChild(child);
                GameObject.Destroy(child.gameObject);
            }
        }
    }

    private void OnShowItem(string type, object data)
    {
        if (type != "clickGoodsItem" || data == null)
        {
            return;
        }
        UIGoodsItemRenderer.ShowItem(data);
    }
}
