/*
 * Panel for one donation option: the id picks a title, the cost decides whether a silver or a gold
 * line is shown, and the gains in group building points and personal contribution are appended.
 * The build button raises "Family_day_devote" with the option id.
 */
using UnityEngine;

public class UIArmyBuildCanvasRenderer : UIItemRenderer 
{
    public UILabel titleLabel;
    public UISprite icon;
    public UILabel infoLabel;
    public UIButton buildBtn;

    protected override void Start()
    {
        base.Start();
        EventDelegate.Add(buildBtn.onClick, OnBuild);
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            BuildInfoValue data = mData as BuildInfoValue;
            // Ids other than 1, 2 or 3 leave the title unchanged.
            switch (data.id)
            {
                case 1:
                    titleLabel.text = "初级建设";
                    break;
                case 2:
                    titleLabel.text = "中级建设";
                    break;
                case 3:
                    titleLabel.text = "高级建设";
                    break;
            }
            GameObject go = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            this.icon.atlas = atlas;
            // Silver is checked first, so when s_cost is positive the gold cost is not shown; e.g.
            // s_cost 1000 gives "消耗1000银币" followed by the two gain lines.
            if (data.s_cost > 0)
            {
                this.icon.spriteName = "daoju_03";
                this.infoLabel.text = "消耗" + data.s_cost + "银币\n";
            }
            else if (data.g_cost > 0)
            {
                this.icon.spriteName = "daoju_07";
                this.infoLabel.text = "消耗[ffff00]" + data.g_cost + "元宝[-]\n";

            }
            this.infoLabel.text += "增加[00ff00]" + data.build_exp + "点[-]帮派总建设\n增加[00ff00]" + data.per_offer + "点[-]个人贡献";
        }
    }

    private void OnBuild()
    {
        AudioManager.PlayButtonSound();
        BuildInfoValue data = mData as BuildInfoValue;
        eventHandler("Family_day_devote", data.id);
    }
}
