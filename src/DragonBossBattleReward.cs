/*
 * Reward preview popup that lists every XmlBoss record as a DragonBossBattleRewardItemRenderer,
 * stacked vertically inside a scroll panel. Start shrinks the frame and clip region to make room
 * for a description line. CommitData destroys the previous rows before building new ones from the
 * XML data.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonBossBattleReward : UIScriptBehaviour
{
    private UILabel mTittle;
    private UIButton mBtnClose;
    private UIPanel mPnlReward;
    private Transform mListContent;
    private List<GameObject> mGame;
    private UILabel mLblDesc;
	protected override void Start()
	{
		// InitView must run first, because it fills mTittle and mPnlReward, which the next lines
		// use.
		InitView(transform);
        mTittle.text = "奖励预览";
        mTittle.MakePixelPerfect();
        UISprite Sprite = UnityHelper.GetSprite(transform, "Popup/Sprite");
        // The frame loses 80 in height and moves down by half that.
        Sprite.height -= 80;
        Sprite.transform.localPosition = new Vector3(0, Sprite.transform.localPosition.y - 40);

        Vector4 v=mPnlReward.baseClipRegion;
        // Clip height loses 80 to match the frame. y = -w/2 puts the clip's top edge at the panel
        // origin, so rows placed at negative y fall inside it.
        v.w = mPnlReward.height - 80;
        v.y = -v.w / 2;
        mPnlReward.baseClipRegion = v;
        mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 80, 0);
        mLblDesc = UnityHelper.GetLabel(transform, "Popup/Label");
        mLblDesc.transform.localPosition = new Vector3(0,320);
        mLblDesc.text = "[FFF000]帮派对龙神造成的总伤害，在活动结束后会按一定的比例转换成奖励，存入帮派仓库中，由帮主分配";
        // GetComponentInChildren also searches the object itself, so this yields the panel's own
        // Transform, which becomes the rows' parent.
        mListContent = mPnlReward.GetComponentInChildren<Transform>();
        mGame = new List<GameObject>();
		base.Start();
	}

    protected void InitView(Transform go)
    {
        mTittle = UnityHelper.GetLabel(go, "Popup/Tittle/Label");
        mTittle.text = string.Empty;
        UISprite sp=UnityHelper.GetSprite(go, "Background");
        sp.height = Config.RealHeight;

        mBtnClose = UnityHelper.Get<UIButton>(go, "Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mPnlReward = UnityHelper.Get<UIPanel>(go, "Popup/ScrollView");
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        List<XmlBoss> mBosses = new List<XmlBoss>(XmlModel.GetAll<XmlBoss>());
        for (int i = 0; i < mGame.Count; i++)
        {
            Destroy(mGame[i].gameObject);
        }
        mGame.Clear();
        GameObject prefab = AssetManager.LoadAtModule("DragonBossBattleRewardItemRenderer", "DragonBossBattle");
        int y = 0;
        for (int i = 0; i < mBosses.Count; i++)
        {
            string[] dgs = mBosses[i].damage_need.Split('|');
            GameObject obj = Instantiate(prefab) as GameObject;

            obj.transform.parent = mListContent.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, -y);

            DragonBossBattleRewardItemRenderer item=obj.GetComponent<DragonBossBattleRewardItemRenderer>();
            item.Data = mBosses[i];
            mGame.Add(obj);
            // Rows are spaced 80 per damage_need entry plus 145. A boss with 3 entries moves the
            // next row down 385, which is 10 more than that row's background height of 375.
            y += dgs.Length * 80 + 80+69 - 4;
        }
    }
}
