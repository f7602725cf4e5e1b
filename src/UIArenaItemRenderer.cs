/*
 * Renders one opponent row in the arena challenge list from an ArenaDefianterInfoValue: guild tag,
 * level, name, rank, up to four hero icons and three reward amounts. The player's own row swaps
 * the challenge button for a refresh button and shows the refresh cost from ArenaModel. Clicks
 * become eventHandler events: "Ranking_fight" with the row data, sent only with at least 2
 * endurance and otherwise replaced by an endurance alert, and "Refresh_challenge_list" with no
 * data.
 */
using System;
using UnityEngine;
using Snake.Unity3D;

public class UIArenaItemRenderer : UIItemRenderer
{
    public UISprite background;
    public UILabel level;
    public UILabel nickName;
    public UILabel rank;
    public UILabel statusLabel;
    /// <summary>
    /// Four slots filled in Start from HeroImage1 to HeroImage4 at indexes 0 to 3.
    /// </summary>
    private UIGoodsItemRenderer[] mHeroArr;
    public UILabel rewardLabel;
    public UISprite[] rewardIcon;
    public UILabel[] rewardNum;
    public UIButton dareBtn;
    public UIButton refreshBtn;
    public UILabel consumeLabel;
    public UILabel guildLabel;

    protected override void Start()
    {
        mHeroArr = new UIGoodsItemRenderer[4];
        for (int i = 1; i < 5; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(this.transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        base.Start();

        EventDelegate.Add(dareBtn.onClick, new EventDelegate.Callback(OnDare));
        EventDelegate.Add(refreshBtn.onClick, new EventDelegate.Callback(OnRefresh));
    }

    private void OnDare()
    {
        AudioManager.PlayButtonSound();
        AudioManager .GetInstance().PlaySound("kaigao");
        if (GlobalModel .GetUser().endurace < 2)
        {
            ItemAlert.Show(ItemAlert.ENDURANCE);
        }
        else
        {
            eventHandler.Invoke("Ranking_fight", mData);
        }
    }

    private void OnRefresh()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Refresh_challenge_list", null);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;
            if (data.family_name != string.Empty)
            {
                guildLabel.text = "[FFCC33][" + data.family_name + "][-]";
            }
            else
            {
                guildLabel.text = string.Empty;
            }

            // Compares with the logged-in user's id to tell the player's own row from opponents.
            if (data.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                background.spriteName = "rankings_selfcellbg";
                refreshBtn.gameObject.SetActive(true);
                dareBtn.gameObject.SetActive(false);
                // The cost is read from ArenaModel at commit time and is not cleared when the row
                // later shows an opponent.
                consumeLabel.text = "消耗:[ffff00]" + ModelManager.GetModel<ArenaModel>().athleticsVal.refeash_gold + "[-]";
            }
            else
            {
                background.spriteName = "rankings_cellbg";
                refreshBtn.gameObject.SetActive(false);
                dareBtn.gameObject.SetActive(true);
            }
            level.text = data.user_level.ToString();
            nickName.text = data.nickname;
            rank.text = "[ffff00]排名:[-][00ff00]" + data.order_num + "[-]";

            // Only the label's gradient depends on defeated; every case empties its text, and
            // values other than "A" and "B" keep the last gradient.
            switch (data.defeated)
            {
                case "A":
                    statusLabel.gradientTop = new Color(254 / 255f, 67 / 255f, 52 / 255f);
                    statusLabel.gradientBottom = new Color(255 / 255f, 144 / 255f, 113 / 255f);
                    statusLabel.text = string.Empty;
                    break;
                case "B":
                    statusLabel.gradientTop = new Color(231 / 255f, 155 / 255f, 43 / 255f);
                    statusLabel.gradientBottom = new Color(253 / 255f, 220 / 255f, 65 / 255f);
                    statusLabel.text = string.Empty;
                    break;
                default:
                    statusLabel.text = string.Empty;
                    break;
            }

            // Hero slots follow the comma list: "101,102" shows slots 1 and 2 and hides 3 and 4;
            // an empty string splits to one empty entry, hiding all four.
            string[] heroIds = data.hero.Split(',');
            for (int i = 0; i < mHeroArr.Length; i++)
            {
                if (i < heroIds.Length && heroIds[i] != null && heroIds[i] != string.Empty)
                {
                    mHeroArr[i].gameObject.SetActive(true);
                    ResourceValue resource = new ResourceValue();
                    resource.id = int.Parse(heroIds[i]);
                    resource.ctype = "hero";
                    mHeroArr[i].Data = resource.ToValue();
                }
                else
                {
                    mHeroArr[i].gameObject.SetActive(false);
                }
            }

            // Colour index is 7 minus rewards_level, e.g. level "2" gives 5; an empty level uses
            // 7.
            Color color = ColorConfig.GetColor(data.rewards_level == string.Empty? 7 : 7-int.Parse(data.rewards_level) );

            rewardLabel.color = color;
            rewardLabel.text = data.rewards_level + "级排名奖励:";
            // Exactly three rewards are read, so data.reward and rewardNum need at least three
            // entries; rewardIcon is not set here.
            for (int i = 0; i < 3; i++)
            {
                ResourceValue res = ObjectHelper.Get<ResourceValue>(data.reward[i]);
                rewardNum[i].text = res.num.ToString();
            }
        }
    }
}
