/*
 * Renders one allocation log entry with its time, the receiving nickname and a grid of reward
 * icons, and sizes itself once the grid has laid out. CommitData rebuilds the grid's children and
 * asks for a reposition. The grid's callback runs Layout, which resizes the item and only then
 * runs the base commit. Reward icons forward clicks to OnEvent, which opens the item's details.
 */
using Cross;
using UnityEngine;
using System.Collections.Generic;

public class UIAllocationLogItemRenderer : UIAdaptiveItemRenderer 
{
    private UILabel mTimeLabel;
    private UILabel mInfoLabel;
    private UIGrid mGrid;
    private UIAutoSize mAutoSize;
    
    protected override void Start()
    {
        mTimeLabel = UnityHelper.GetLabel(transform, "From/TimeLabel");
        mInfoLabel=UnityHelper.GetLabel(transform, "From/InfoLabel");

        mGrid = UnityHelper.Get<UIGrid>(transform, "From/RewardPanel");
        mAutoSize = this.gameObject.GetComponent<UIAutoSize>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AllocationLogValue data=mData as AllocationLogValue;

            // Old icons are detached before Destroy because Unity destroys objects at the end of
            // the frame, and a child still attached would be counted in the reposition.
            List<Transform> grid=mGrid.GetChildList();
            for(int j=0;j<grid.Count;++j)
            {
                grid[j].transform.parent = null;
                Destroy(grid[j].gameObject);
            }
            GameObject goodsItem = AssetManager.LoadAtControls("GoodsItemRenderer");

            for (int i = 0; i < data.reward.Count; ++i)
            {
                GameObject itemGo = Instantiate(goodsItem) as GameObject;
                itemGo.transform.parent = mGrid.transform;
                itemGo.transform.localScale = Vector3.one;
                itemGo.transform.localPosition = Vector3.zero;

                UIGoodsItemRenderer reward = itemGo.GetComponent<UIGoodsItemRenderer>();
                reward.Data = data.reward[i].ToValue();
                reward.eventHandler = OnEvent;
            }

            mTimeLabel.text = data.timestr;
            mTimeLabel.MakePixelPerfect();

            mInfoLabel.text = "[FFFF00]帮主分配给[FF9900]" + data.nickname + "[-][-]";
            mInfoLabel.MakePixelPerfect();

            // Layout clears this callback, so it runs once per commit.
            mGrid.onReposition = this.Layout;
            mGrid.repositionNow = true;
        }
    }

    public void Layout()
    {
        mGrid.onReposition = null;
        mAutoSize.Resize();
        base.CommitData();
    }

    private void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "clickGoodsItem":
                if (data != null)
                {
                    UIGoodsItemRenderer.ShowItem(data);
                }
                break;
        }
    }
}
