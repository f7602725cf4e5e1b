/*
 * Renders one row of the arena ranking from an ArenaDefianterInfoValue, with guild tag, level,
 * name, rank, heroes and three reward amounts. Other players' rows get a rank-based background and
 * a line-up button that opens CheckFormationPopup for that user; the player's own row shows a
 * reward countdown driven by a timer handler on UpdateManager. The countdown first runs down
 * ArenaModel.ctime, and once that reaches 0 shows the time left to the next 22:00, from a clock
 * that Start seeds and each tick advances by one second.
 */
using System;
using System.Text;
using Snake.Unity3D;
using UnityEngine;

public class UIArenaRankItemRenderer : UIItemRenderer
{
    public UISprite background;
    public UILabel level;
    public UILabel nickName;
    public UILabel rank;
    private UIGoodsItemRenderer[] mHeroArr;
    public UILabel guildLabel;
    public UISprite[] rewardIcon;
    public UILabel[] rewardNum;
    public UIButton lineUpBtn;
    public UILabel getReward;
    public UILabel getRewardTime;
    private ArenaModel mModel;
    /// <summary>
    /// Local clock seeded from DateTime.Now in Start, then moved only by TimerHandler.
    /// </summary>
    private DateTime mNowTime;
    /// <summary>
    /// Next 22:00 after mNowTime; pushed a day forward when the clock reaches it.
    /// </summary>
    private DateTime mToTime;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();
        mNowTime = DateTime.Now;

        // At 22:15 the target is 22:00 tomorrow; at 21:30 it is 22:00 today.
        if (mNowTime.Hour >= 22)
        {
            mToTime = mNowTime.Date.AddDays(1).AddHours(22);
        }
        else
        {
            mToTime = new DateTime(mNowTime.Year, mNowTime.Month, mNowTime.Day, 22, 0, 0);
        }

        EventDelegate.Add(lineUpBtn.onClick, new EventDelegate.Callback(OnLineUp));

        mHeroArr = new UIGoodsItemRenderer[4];
        for (int i = 1; i < 5; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(this.transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        base.Start();
    }

    private void OnDestroy()
    {
        // Removes the countdown handler so it does not tick after the row is gone.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;

            if (data.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                background.spriteName = "rankings_selfcellbg";
                lineUpBtn.gameObject.SetActive(false);
                getReward.gameObject.SetActive(true);
                getRewardTime.text = TimeHelper.GetString(mModel.ctime);
                // Removing before adding keeps a single registration when the same row is
                // committed again.
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
                UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1);
            }
            else
            {
                // Ranks 1 to 3 get their own backgrounds; any other rank, including 0 or negative,
                // gets the plain one.
                switch (data.order_num)
                {
                    case 1:
                        background.spriteName = "rankingsOne_cellbg";
                        break;
                    case 2:
                        background.spriteName = "rankingsTwo_cellbg";
                        break;
                    case 3:
                        background.spriteName = "rankingsThree_cellbg";
                        break;
                    default:
                        background.spriteName = "rankings_cellbg";
                        break;
                }
                lineUpBtn.gameObject.SetActive(true);
                getReward.gameObject.SetActive(false);
                // A row that showed the player's own entry before stops its countdown.
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            }

            if (data.family_name != string.Empty)
            {
                guildLabel.text = "[FFCC33][" + data.family_name + "][-]";
            }
            else
            {
                guildLabel.text = string.Empty;
            }
            level.text = data.user_level.ToString();
            nickName.text = data.nickname;
            rank.text = "[ffff00]排名:[-][00ff00]" + data.order_num + "[-]";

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

            for (int i = 0; i < 3; i++)
            {
                ResourceValue res = ObjectHelper.Get<ResourceValue>(data.reward[i]);
                rewardNum[i].text = res.num.ToString();
            }
        }
    }

    private void TimerHandler()
    {
        // The clock moves forward from the time saved at Start on every tick, while ctime runs
        // too, rather than reading the system clock again.
        mNowTime = mNowTime.AddSeconds(1);
        // Compared as long time strings, which drop the date and fractional seconds, so the match
        // happens in the tick whose second equals 22:00:00.
        if (mNowTime.ToLongTimeString() == mToTime.ToLongTimeString())
        {
            mToTime = mToTime.AddDays(1);
        }
        if (mModel.ctime > 0)
        {
            // Counts down ArenaModel.ctime itself, so the value is shared with anything else
            // reading the model.
            mModel.ctime--;
            getRewardTime.text = TimeHelper.GetString(mModel.ctime);
        }
        else
        {
            TimeSpan timeSpan = new TimeSpan(mNowTime.Ticks);
            TimeSpan timeSpan0 = new TimeSpan(mToTime.Ticks);
            // Duration gives the absolute gap: 21:30:00.4 against 22:00 gives 00:29:59.6000000,
            // and the first 8 characters show 00:29:59.
            TimeSpan remaining = timeSpan.Subtract(timeSpan0).Duration();

            getRewardTime.text = remaining.ToString().Substring(0, 8);
        }
    }

    private void OnLineUp()
    {
        AudioManager.PlayButtonSound();
        ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;
        // Passes only the row's user id to the popup.
        CheckFormationPopup.Show(data.userid);
    }
}
