/*
 * Explains a guild dungeon: a fixed text in the info label and one hero cell per id in the
 * XmlBpDungeon's army_show list, laid out in a UIGrid. CommitData destroys the cells it made last
 * time, tracked in mObjects, before building new ones, so each call shows only the current
 * dungeon.
 */
using Snake.Unity3D;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyCopyExplainWin : UIItemRenderer
{
    private UILabel mInfoLabel;
    private UIGrid mlistContent;
    private UIButton mCloseBtn;

    private List<GameObject> mObjects;


    protected override void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
        mInfoLabel.text = "1.帮派副本所有对战部队胜利后都会保持战后的血量状态继续迎战下一场战斗。\n\n2.每个帮派副本共设置6个部队，玩家需要战胜全部部队才可获得胜利。\n\n3.每次挑战帮派副本，每位玩家队员最多胜利4场战斗后，将会无法继续迎战";
        mlistContent = UnityHelper.Get<UIGrid>(transform, "ScrollView/UIGrid");
        mObjects = new List<GameObject>();
        base.Start();
        EventDelegate.Add(mCloseBtn.onClick,OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            for (int i = 0; i < mObjects.Count; i++)
            {
                Destroy(mObjects[i].gameObject);
            }
            mObjects.Clear();
            GameObject item = AssetManager.LoadAtModule("ExplainHeroItemRenderer", "ArmyGroup");
            XmlBpDungeon dungeon = mData as XmlBpDungeon;


            // army_show is a comma-separated hero id list, e.g. "11,12,13" makes three cells
            // numbered 1 to 3 in troops_num.
            string[] heroIds = dungeon.army_show.Split(',');

            for (int i = 0; i < heroIds.Length; i++)
            {
                ExplainHeroValue value = new ExplainHeroValue();
                value.hero_id = int.Parse(heroIds[i]);
                value.troops_num = i+1;
                GameObject cell = Instantiate(item) as GameObject;
                // Resetting scale and position after parenting leaves placement to the grid.
                cell.transform.parent = mlistContent.transform;
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                UIExplainHeroItemRenderer renderer = cell.GetComponent<UIExplainHeroItemRenderer>();
                renderer.Data = value;
                mObjects.Add(cell);
            }
            // Sets the grid to reposition its new children.
            mlistContent.repositionNow = true;
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false); 
    }
}
