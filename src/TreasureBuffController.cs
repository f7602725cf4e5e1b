/*
 * Treasure version of the hero buff panel. It builds the collection list from
 * GlobalModel.TreasuresCollect, writes the buff text of each entry and sums the stats of activated
 * entries. Clicking an entry opens the buff alert and remembers that entry in mCollectInfoVO. When
 * TreasureBuffModel notifies GetActivationTreasureResule, the remembered entry is marked activate
 * 2, the lineup attribute cache is cleared, and the data and totals are rebuilt. The observer
 * added in Start is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureBuffController : HeroBuffController
{
    /// <summary>
    /// This is the entry last clicked. OnActivateHeroResult reads its id, so an activation reply
    /// must come after a click has set it.
    /// </summary>
    CollectInfoVO mCollectInfoVO;


    TreasureBuffModel mTreasureBuffModel;

    protected override void Start()
    {
        mTreasureBuffModel = ModelManager.GetModel<TreasureBuffModel>();
        mTreasureBuffModel.AddObserver("GetActivationTreasureResule", OnActivateHeroResult);

        Init();
        mIsStart = true;
        enabled = false;
        Validate();
    }

    void OnActivateHeroResult(object data)
    {
        mHeroBuffAlert.gameObject.SetActive(false);
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        // 更新数据

        globalModel.GetTreasuresCollectByID(mCollectInfoVO.id).activate = 2;
        // 清除伙伴当前信息Cache
        HeroHelper.InvalidateLineupHeroAttributeCache();
        // CreateData reads TreasuresCollect again after the activate change above, so the rebuilt
        // totals include the newly activated entry.
        CreateData();
        CreateSumBuff();
        // This finds the rebuilt row with the clicked id and passes the remembered object to the
        // grid's data provider to refresh that row.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            CollectInfoVO item = (CollectInfoVO)mListCollection[i];
            if (item.id == mCollectInfoVO.id)
            {
                item = mCollectInfoVO;
                mGrid.DataProvider.UpdateItem(item);
            }
        }
    }

    void OnDestroy()
    {
        

        // The null check keeps OnDestroy harmless when Start never ran.
        if (mTreasureBuffModel != null)
        {
            mTreasureBuffModel.RemoveObserver("GetActivationTreasureResule", OnActivateHeroResult);
            mTreasureBuffModel = null;
        }
    }

    protected override void OnClickActive(string type, object data)
    {
        // The two types are checked independently. CLICK_HERO carries the clicked CollectInfoVO as
        // data.
        if (type == HeroBuffItemRenderer.CLICK_HERO)
        {
            mCollectInfoVO = (CollectInfoVO)data;

            mHeroBuffAlert.gameObject.SetActive(true);
            mHeroBuffAlert.Data = mCollectInfoVO;
        }
        if (type == "DropSearch")
        {
            mChartDropSearchController.gameObject.SetActive(true);
        }
    }

    protected override void CreateData()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        // The list is a new List, but its elements are the same CollectInfoVO objects held by
        // GlobalModel. As a result, need_num, sliver, buff and type are written onto those shared
        // entries.
        List<CollectInfoVO> collectCovers = new List<CollectInfoVO>(globalModel.TreasuresCollect);


        // There are six slots, in the order HP, AT, DF, MDF, FAT, FDF, filled from base ids 1, 2,
        // 6, 7, 32 and 34.
        mArrStr = new string[6];
        mArrStrNum = new string[6];
        mSumNum = collectCovers.Count;


        // The totals are reset here because CreateData runs again after every activation.
        mValNum = 0;
        HP = 0;
        AT = 0;
        DF = 0;
        MDF = 0;
        FAT = 0;
        FDF = 0;

        // The height is 220 per row plus one extra row. mSumNum / 5 is integer division before
        // CeilToInt, so 12 entries give 2 and a height of (2 + 1) * 220 = 660. The center places
        // the box between y 0 and -660.
        mBox.size = new Vector2(640, (Mathf.CeilToInt(mSumNum / 5) + 1) * 220);
        mBox.center = new Vector2(0, -mBox.size.y / 2);
        mWidget.height = (int)mBox.size.y;

        for (int i = 0; i < collectCovers.Count; i++)
        {
            CollectInfoVO item = collectCovers[i];

            // list_attribute2 holds '|'-separated groups of comma fields. When there are at least
            // two groups, field 1 of each of the first two groups is compared with a fixed id and
            // field 2 is taken as the amount. For example, 'a,12093,30|b,99901,500' sets need_num
            // to 30 and sliver to 500. Fields that are not numbers make int.Parse throw.
            string[] conditions = XmlModel.Get<XmlItemTreasure>(item.id).list_attribute2.Split('|');
            if (conditions.Length > 1)
            {
                string[] conditions1 = conditions[0].Split(',');
                if (int.Parse(conditions1[1]) == 12093)
                {
                    int need = int.Parse(conditions1[2]);
                    collectCovers[i].need_num = need;
                }

                string[] conditions2 = conditions[1].Split(',');
                if (int.Parse(conditions2[1]) == 99901)
                {
                    int sil = int.Parse(conditions2[2]);
                    collectCovers[i].sliver = sil;
                }
            }

            // list_attribute1 is read as 'baseId,value'. A base num_type of 1 shows the plain
            // value and 2 adds '%'; for example, '2,150' with num_type 2 gives '150%'. Any other
            // num_type leaves the value text empty.
            string[] attr1 = XmlModel.Get<XmlItemTreasure>(item.id).list_attribute1.Split(',');
            XmlNumericBaseCell b_base = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attr1[0]));
            string kl = string.Empty;
            if (b_base.num_type == 1)
            {
                kl = int.Parse(attr1[1]).ToString();
            }
            else if (b_base.num_type == 2)
            {
                kl = int.Parse(attr1[1]) + "%";
            }

            // Stat names are set for every entry, activated or not. A stat line therefore gets its
            // name as soon as any treasure carries that stat. Base ids other than the six listed
            // add nothing.
            if (b_base.id == 1)
            {
                mArrStr[0] = b_base.display_st + ": ";
            }
            if (b_base.id == 2)
            {
                mArrStr[1] = b_base.display_st + ": ";
            }
            if (b_base.id == 6)
            {
                mArrStr[2] = b_base.display_st + ": ";
            }
            if (b_base.id == 7)
            {
                mArrStr[3] = b_base.display_st + ": ";
            }
            if (b_base.id == 32)
            {
                mArrStr[4] = b_base.display_st + ": ";
            }
            if (b_base.id == 34)
            {
                mArrStr[5] = b_base.display_st + ": ";
            }
            // Only entries with activate 2 increase mValNum and the totals. The raw value is added
            // whatever its num_type.
            if (item.activate == 2)
            {
                mValNum++;
                if (b_base.id == 1)
                {
                    HP += int.Parse(attr1[1]);
                }
                if (b_base.id == 2)
                {
                    AT += int.Parse(attr1[1]);
                }
                if (b_base.id == 6)
                {
                    DF += int.Parse(attr1[1]);
                }
                if (b_base.id == 7)
                {
                    MDF += int.Parse(attr1[1]);
                }
                if (b_base.id == 32)
                {
                    FAT += int.Parse(attr1[1]);
                }
                if (b_base.id == 34)
                {
                    FDF += int.Parse(attr1[1]);
                }
            }

            item.buff = b_base.display + "+" + kl;
            item.type = "treasure";
        }
        // [00ff00] is an NGUI color tag, so each total shows as a green '+N'. A stat with no
        // activated entry shows +0.
        mArrStrNum[0] = "[00ff00]+" + HP.ToString();
        mArrStrNum[1] = "[00ff00]+" + AT.ToString();
        mArrStrNum[2] = "[00ff00]+" + DF.ToString();
        mArrStrNum[3] = "[00ff00]+" + MDF.ToString();
        mArrStrNum[4] = "[00ff00]+" + FAT.ToString();
        mArrStrNum[5] = "[00ff00]+" + FDF.ToString();
        mData = collectCovers;


        int haveNum = 0;
        // The owned count comes from GlobalModel's direct value for this id; a missing entry shows
        // 0.
        DirectValue potatoes = globalModel.GetDirectByID(12093);
        if (potatoes != null)
        {
            haveNum = potatoes.num;
        }
        mLblHaveNum.text = "[01fd30]" + haveNum;
        mLblHaveNum.MakePixelPerfect();
    }
}
