/*
 * Renders one section of the explore summary, chosen by type. CommitData casts the data to the
 * matching value class, writes the summary sentence and fills the reward grid with one goods item
 * per resource. It then resizes the background to fit. The height property exposes that background
 * height so a parent can stack sections.
 */
using UnityEngine;

// 探索收获描述渲染器
public class UIExploreRewardRender : UIScriptBehaviour 
{
    public enum Type
    {
        Common,     // 基本收获
        Boss,       // BOSS战收获
        PvPWin,     // PvP获得收获
        PvpLost     // PvP损失收获
    }

    /// <summary>
    /// type decides which value class CommitData casts to. Data of another class yields null from
    /// the as-cast.
    /// </summary>
    public Type type = Type.Common;
    private UILabel mLabel = null;
    private UIGrid mReward = null;
    private UISprite mBackground = null;
    private GameObject mItemRender = null;

    protected override void Start()
    {
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mReward = UnityHelper.Get<UIGrid>(transform, "Reward");
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mItemRender = AssetManager.LoadAtControls("GoodsItemRenderer");
        base.Start();
    }

    protected override void CommitData()
    {
        if (type == Type.Common)
        {
            ExploreCommonValue value = mData as ExploreCommonValue;
            mLabel.text = "共进行了[ff7700]" + value.proc + "[-]次探索，其中击杀怪物[ff7700]" + value.win + "[-]次，共获得：";
            CreateRewardRender(value.reward);
            // The grid holds five items per row: 5 rewards give 4/5+1 = 1 row and 6 give 5/5+1 =
            // 2. An empty array also gives 1 row, because -1/5 is 0 in integer division.
            int row = (value.reward.Length - 1) / 5 + 1;
            Layout(row);
            return;
        }

        if (type == Type.Boss)
        {
            ExploreBossValue value = mData as ExploreBossValue;
            mLabel.text = "共发现BOSS怪物[ff7700]" + value.proc + "[-]个，成功战胜[ff7700]" + value.win + "[-]次，失败[ff0000]" + value.lost + "[-]次，共获得龙珠[ea00ff](龙珠在获得后将会直接存入到帮派中,无帮派的玩家无法获得龙珠)[-]：";
            CreateRewardRender(value.reward);
            int row = (value.reward.Length - 1) / 5 + 1;
            Layout(row);
            return;
        }

        if (type == Type.PvPWin)
        {
            ExplorePvPValue value = mData as ExplorePvPValue;
            mLabel.text = "共遭遇并成功抢夺了其他帮派玩家[ff7700]" + value.win.proc + "[-]次，获得了：";
            CreateRewardRender(value.win.reward);
            int row = (value.win.reward.Length - 1) / 5 + 1;
            Layout(row);
            return;
        }

        if (type == Type.PvpLost)
        {
            ExplorePvPValue value = mData as ExplorePvPValue;
            mLabel.text = "共被其他帮派玩家抢夺了[ff7700]" + value.lost.proc + "[-]次，损失了：";
            CreateRewardRender(value.lost.reward);
            int row = (value.lost.reward.Length - 1) / 5 + 1;
            Layout(row);
            return;
        }
    }

    void CreateRewardRender(ResourceValue[] list)
    {
        // Existing item children are reused. Prefab copies are added for any shortfall, and
        // surplus items are destroyed.
        UIGoodsItemRenderer[] renders = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();
        if (renders.Length < list.Length)
        {
            for (int i = renders.Length; i < list.Length; ++i)
            {
                GameObject render = Instantiate(mItemRender) as GameObject;
                render.transform.parent = mReward.transform;
                render.transform.localScale = Vector3.one;
            }
        }
        else
        {
            for (int i = list.Length; i < renders.Length; ++i)
            {
                Destroy(renders[i].gameObject);
            }
        }
        // Queried again so the new copies are included. Unity's Destroy takes effect at the end of
        // the frame, so this can still list removed items; only the first list.Length renderers
        // get data.
        renders = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();
        for (int i = 0; i < list.Length; ++i) 
        {
            if (i < renders.Length)
            {
                renders[i].Data = list[i].ToValue();
            }
        }
        mReward.repositionNow = true;
    }

    // 重新布局
    void Layout(int row)
    {
        Vector3 position = mReward.transform.localPosition;
        // Places the grid 48 units below the label's bottom edge. A label at y -20 with height 60
        // puts the grid at y -128.
        position.y = mLabel.transform.localPosition.y - mLabel.height - 48f;
        mReward.transform.localPosition = position;
        // The height covers the label offset, the label, 120 per reward row and a 10 margin. A
        // label at y -20 with height 60 and two rows gives 20+60+240+10 = 330.
        float height = -mLabel.transform.localPosition.y + mLabel.height + row * 120 + 10;
        mBackground.height = (int)height;
    }

    public int height
    {
        get
        {
            return mBackground != null ? mBackground.height : 0;
        }
    }
}
