/*
 * One boss block in the reward preview: the dragon's name in its quality colour, a head icon, and
 * one DragonBossBattleLabelItemRenderer row per damage threshold laid out in a grid. The
 * background and collider are resized to match the number of rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonBossBattleRewardItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UISprite mIcon;
    private UIGrid mGrid;
    private List<GameObject> mGameObj;
    private UISprite mBackground;
    private BoxCollider mBox;
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "Label");
        mIcon = UnityHelper.GetSprite(mLblName, "Icon");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");

        mGameObj = new List<GameObject>();
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mBox = gameObject.GetComponent<BoxCollider>();
		base.Start();
	}

    protected override void CommitData()
    {
        base.CommitData();
        XmlBoss obj = (XmlBoss)mData;
        mLblName.text = XmlModel.Get<XmlHero>(obj.dragon_id).name;
        mLblName.color = ColorConfig.GetColor(XmlModel.Get<XmlHero>(obj.dragon_id).quality);
        mLblName.MakePixelPerfect();
        mIcon.spriteName = "head_longshen" + obj.id;
        mIcon.MakePixelPerfect();

        // Rows from the previous data are destroyed so committing again doesn't stack them.
        for (int i = 0; i < mGameObj.Count; i++)
        {
            Destroy(mGameObj[i].gameObject);
        }
        mGameObj.Clear();

        string[] dgs = obj.damage_need.Split('|');
        // damage_need and damage_lv are paired by index, so damage_lv needs at least as many '|'
        // parts as damage_need. A non-numeric need fails in int.Parse.
        string[] dglv = obj.damage_lv.Split('|');

        for (int i = 0; i < dgs.Length; i++)
        {
            ASObject o = new ASObject();
            o["need"] = int.Parse(dgs[i]);
            o["damger"] = dglv[i];
            GameObject go1 = AssetManager.LoadAtModule("DragonBossLabel", "DragonBossBattle");
            GameObject go = Instantiate(go1) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            DragonBossBattleLabelItemRenderer item = go.GetComponent<DragonBossBattleLabelItemRenderer>();
            item.Data = o;
            mGameObj.Add(go);
        }
        mGrid.repositionNow = true;
        // Height is 135 plus 80 per row, so 3 thresholds give 375. The collider gets the same size
        // with its centre half a height down, so it covers the area below the item's origin.
        mBackground.height = 69 + 66 + dgs.Length * 80;
        mBox.size = new Vector3(mBackground.width, mBackground.height);
        mBox.center = new Vector3(0, -mBackground.height / 2);
    }
}
