/*
 * Row for one army group building: shows its name from the XmlBpBexp table and its level, and
 * offers an upgrade button only when the user's place and the group's total score allow it. The
 * build and upgrade buttons raise "Open_building_win" and "Upgrade_building" with the row's data.
 * SetFlag adds or removes a number badge on the row.
 */
using Cross;
using UnityEngine;

public class UIArmyBuildItemRenderer : UIItemRenderer 
{
    public UIButton buildBtn;
    public UILabel buildName;
    public UILabel lvLabel;
    public UIButton lvUpBtn;

    protected override void Start()
    {
        base.Start();
        EventDelegate.Add(this.buildBtn.onClick, OnBuild);
        EventDelegate.Add(this.lvUpBtn.onClick, OnLvUp);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyTeachInfoValue data = mData as FamilyTeachInfoValue;
            XmlBpBexp bexp=XmlModel.Get<XmlBpBexp>(data.tid);
            this.buildName.text = bexp.name;

            this.lvLabel.text = "Lv." + data.lv;


            ArmyGroupModel model=ModelManager.GetModel<ArmyGroupModel>();
            // The upgrade button shows only for family_place 1 or 2, a non-zero max and allscore
            // of at least max; e.g. place 1, allscore 800 and max 500 show it, while max 0 always
            // hides it.
            if (GlobalModel.GetUser().family_place<3 && GlobalModel.GetUser().family_place>0 && model.MyFamilyData.familyInfo.allscore>=data.max && data.max!=0)
            {
                this.lvUpBtn.gameObject.SetActive(true);
            }
            else
            {
                this.lvUpBtn.gameObject.SetActive(false);
            }
        }
    }

    private void OnBuild()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_building_win", mData);
    }

    private void OnLvUp()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Upgrade_building", mData);
    }

    public void SetFlag(bool flag, int num)
    {
        GameObject go = this.gameObject;
        if (go != null)
        {
            // The badge is found by its name, so at most one is created; calling again with flag
            // true leaves an existing badge and its number unchanged.
            Transform trans = go.transform.Find("NumberFlag");
            if (flag)
            {
                if (trans == null)
                {
                    GameObject prefab = AssetManager.LoadAtModule("NumberFlag", "City");
                    GameObject tmp = GameObject.Instantiate(prefab) as GameObject;

                    tmp.name = "NumberFlag";

                    tmp.transform.parent = go.transform;
                    tmp.transform.localScale = Vector3.one;
                    tmp.transform.localPosition = new Vector3(35, 40, 0);

                    //取得图标的大小和等级设定
                    UISprite sprite = go.GetComponent<UISprite>();
                    UISprite tmpSprite = tmp.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        // One depth above the row's sprite draws the badge over it; without a
                        // sprite the prefab's depth is kept.
                        tmpSprite.depth = sprite.depth + 1;
                    }

                    // A num of 0 or less leaves the badge label as the prefab has it.
                    if (num > 0)
                    {
                        UILabel label = tmp.GetComponentInChildren<UILabel>();
                        label.text = num.ToString();
                        label.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (trans != null)
                {
                    GameObject.Destroy(trans.gameObject);
                }
            }
        }
    }

}
