/*
 * One leaderboard row with two faces. The rank face shows a hero icon, name, level, stars and days
 * on the board. The reward face lists the prizes for that rank. The reward and return buttons swap
 * between the two faces, and every CommitData rebuilds the reward icons and returns the row to the
 * rank face. Tapping the hero icon opens that player's formation when a user id is present.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HellBattleRankItemRenderer : UIItemRenderer
{
    #region property

    private UIGoodsItemRenderer mItem;

    private UILabel mLblRank;

    private UILabel mLblName;

    private UILabel mLblLevel;

    private UILabel mLblNowNum;

    private UILabel mLblSum;
    
    private UIGrid mGrid;

    private List<GameObject> mGameObj;
    
    private UIDragScrollView mDrag;

    private UIButton mBtnReward;
    
    private UIButton mBtnReturn;

    private Transform mRank;

    private Transform mReward;

    private UISprite mBackground;

    private UIScrollView mScrollView;
    #endregion

    #region main

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "LabelRank");

        mLblRank.MakePixelPerfect();

        mRank = UnityHelper.Get<Transform>(transform, "Rank");

        mRank.gameObject.SetActive(true);

        mLblName = UnityHelper.GetLabel(mRank, "LabelName");

        mLblName.text = string.Empty;

        mLblLevel = UnityHelper.GetLabel(mRank, "LabelLevel");

        mLblLevel.text = string.Empty;

        mLblNowNum = UnityHelper.GetLabel(mRank, "LabelNowNum");

        mLblNowNum.text = string.Empty;

        mLblSum = UnityHelper.GetLabel(mRank, "LabelSum");

        mLblSum.text = string.Empty;

        // A single goods item is built once here to show the ranked player's hero. Its name label
        // is hidden, and its clicks go to OnClickHero.
        GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");

        GameObject go = Instantiate(prefab) as GameObject;

        go.transform.parent = mRank.gameObject.transform;

        go.transform.localPosition = new Vector3(-35f,-56);

        go.transform.localScale = Vector3.one;

        mItem = go.GetComponent<UIGoodsItemRenderer>();

        UILabel lbl = UnityHelper.GetLabel(mItem, "Name");

        lbl.gameObject.SetActive(false);
        
        mItem.eventHandler = OnClickHero;
        
        mReward = UnityHelper.Get<Transform>(transform, "Reward");

        mReward.gameObject.SetActive(true);

        mGrid = UnityHelper.Get<UIGrid>(mReward, "ScrollView/Grid");

        mBtnReward = UnityHelper.GetButton(transform, "BtnReward");

        mBtnReward.gameObject.SetActive(true);

        EventDelegate.Add(mBtnReward.onClick, OnClickReward);

        mBtnReturn = UnityHelper.GetButton(transform, "BtnReturn");

        mBtnReturn.gameObject.SetActive(false);

        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);        

        mGameObj = new List<GameObject>();

        // This is the row's own drag component. CommitData gives its scrollView to every reward
        // icon, so dragging on an icon scrolls the same view as dragging on the row.
        mDrag = gameObject.transform.GetComponent<UIDragScrollView>();

        mScrollView = UnityHelper.Get<UIScrollView>(mReward, "ScrollView");

        mBackground = UnityHelper.GetSprite(transform, "Background");

        base.Start();
    }

    private void OnClickHero(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            HellBattleRankVO vo = (HellBattleRankVO)mData;

            // A user_id of 0 is ignored, so no formation popup opens for it.
            if (vo.user_id != 0)
            {
                CheckFormationPopup.Show(vo.user_id);
            }
        }
    }

    private void OnClickReturn()
    {
        mBtnReturn.gameObject.SetActive(false);

        mBtnReward.gameObject.SetActive(true);

        mRank.gameObject.SetActive(true);

        mReward.gameObject.SetActive(false);
    }

    private void OnClickReward()
    {
        mBtnReturn.gameObject.SetActive(true);

        mBtnReward.gameObject.SetActive(false);

        mRank.gameObject.SetActive(false);

        mReward.gameObject.SetActive(true);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Returns the reward strip to its start before the new entry's icons are built.
            mScrollView.ResetPosition();

            HellBattleRankVO vo = (HellBattleRankVO)mData;

            // Ranks 1 to 3 use their own background and button sprites. Every other rank uses the
            // shared "4" variants.
            if (vo.order_num <= 3)
            {
                // For example, rank 2 uses "rank_item_bg2", "BtnReturn2" and "BtnReward2".
                mBackground.spriteName = "rank_item_bg" + vo.order_num;

                mBtnReturn.normalSprite = "BtnReturn" + vo.order_num;

                mBtnReward.normalSprite = "BtnReward" + vo.order_num;
            }
            else
            {
                // The background falls back to the unnumbered sprite name, while the buttons use
                // the "4" names.
                mBackground.spriteName = "rank_item_bg";

                mBtnReturn.normalSprite = "BtnReturn4";

                mBtnReward.normalSprite = "BtnReward4";
            }

            mBackground.width = 530;

            mBackground.height = 140;

            // The hero is wrapped as a single "hero" ResourceValue so that the shared goods
            // renderer can draw it.
            ResourceValue hero = new ResourceValue();

            hero.id = vo.hero_id;

            hero.num = 1;

            hero.ctype = "hero";

            mItem.Data = hero.ToValue();

            mLblLevel.text = "Lv." + vo.level;

            mLblLevel.MakePixelPerfect();

            // The name gets a second, coloured line holding fname only when fname is not empty.
            mLblName.text = vo.fname == string.Empty ? vo.nickname : vo.nickname + "\n[ff990e][" + vo.fname + "]";

            mLblName.MakePixelPerfect();

            mLblNowNum.text = "总得星数：" + vo.floor;

            mLblNowNum.MakePixelPerfect();

            mLblRank.text = vo.order_num.ToString();

            mLblRank.MakePixelPerfect();

            mLblRank.width = 100;

            mLblSum.text = "总共\n进榜" + vo.total_day + "天";

            mLblSum.MakePixelPerfect();
            
            // The reward string for this rank, keyed by order_num, is a '|'-separated list of
            // "bid,id,num" entries. For example, "9,2,500" becomes a ctype "resource" reward with
            // id 2 and count 500.
            string rewardText = XmlModel.Get<XmlHellReward>(vo.order_num).reward;

            string[] arrMain = rewardText.Split('|');

            // Icons from the previous entry are destroyed so that rows do not keep stale rewards.
            for (int j = 0; j < mGameObj.Count; j++)
            {
                Destroy(mGameObj[j].gameObject);
            }

            mGameObj.Clear();

            for (int j = 0; j < arrMain.Length; j++)
            {
                string[] arrSub = arrMain[j].Split(',');

                ResourceValue reward = new ResourceValue();

                reward.bid = int.Parse(arrSub[0]);

                reward.id = int.Parse(arrSub[1]);

                reward.num = int.Parse(arrSub[2]);

                // A bid outside 1 to 12 leaves ctype unset on the reward.
                switch (reward.bid)
                {
                    case 1:
                        reward.ctype = "item";
                        break;
                    case 2:
                        reward.ctype = "item_freagment";
                        break;
                    case 3:
                        reward.ctype = "treasure";
                        break;
                    case 4:
                        reward.ctype = "treasure_freagment";
                        break;
                    case 5:
                        reward.ctype = "dress";
                        break;
                    case 6:
                        reward.ctype = "item_consume";
                        break;
                    case 7:
                        reward.ctype = "hero";
                        break;
                    case 8:
                        reward.ctype = "hero_fragment";
                        break;
                    case 9:
                        reward.ctype = "resource";
                        break;
                    case 10:
                        reward.ctype = "star_gift";
                        break;
                    case 11:
                        reward.ctype = "box";
                        break;
                    case 12:
                        reward.ctype = "genuine_energy";
                        break;
                }

                GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");

                GameObject goMat = Instantiate(prefab) as GameObject;

                goMat.transform.parent = mGrid.transform;

                goMat.transform.localScale = Vector3.one;

                goMat.transform.localPosition = Vector3.zero;

                // Each new icon gets its own drag component so drags that start on it are
                // forwarded.
                UIDragScrollView drag =  goMat.AddComponent<UIDragScrollView>();

                drag.scrollView = mDrag.scrollView;

                UIGoodsItemRenderer goodsItem = goMat.GetComponent<UIGoodsItemRenderer>();

                goodsItem.Data = reward.ToValue();

                mGameObj.Add(goMat);
            }

            mGrid.repositionNow = true;            

            // Every refresh returns the row to its rank face, whichever face was showing before.
            mBtnReturn.gameObject.SetActive(false);

            mBtnReward.gameObject.SetActive(true);

            mReward.gameObject.SetActive(false);

            mRank.gameObject.SetActive(true);
        }
    }

    #endregion
}
