/*
 * Row renderer for the training list. CommitData maps the row's name string to a background sprite
 * and shows a badge according to the user's ext_icon slot for that name. A click clears the slot
 * for Fate and Fighting, forwards the name to the handler and hides the badge. A name other than
 * the five handled leaves the sprite and badge as they were.
 */
using UnityEngine;

public class UITrainingItemRenderer : UIItemRenderer
{
    public UISprite backGround;

    public UISprite numberFlag;

    protected override void Start()
    {
        base.Start();
    }

    protected override void CommitData()
    {
        // The data is compared as a case-sensitive string against the names TrainingController
        // puts in its list.
        if (mData != null)
        {
            UserValue user = GlobalModel.GetUser();
            // Ghost reads ext_icon slot 8, Fate 7, HellBattle 15, Fighting 16; a value of 1 shows
            // the badge, anything else hides it. DaoHeng has no slot and never shows it.
            if (mData.ToString() == "Ghost") // 魔域
            {
                if (user.ext_icon[8] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "ghostItem";
            }
            else if (mData.ToString() == "Fate") //夺宝
            {

                if (user.ext_icon[7] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "fateItem";
            }
            else if (mData.ToString() == "DaoHeng") // 道衡
            {
                numberFlag.gameObject.SetActive(false);
                backGround.spriteName = "daoHengItem";
            }
            else if (mData.ToString() == "HellBattle") // 天魔战
            {
                if (user.ext_icon[15] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "hellBattleItem";
            }
            else if (mData.ToString() == "Fighting") // 林塘外小妖
            {
                if (user.ext_icon[16] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "fightItem";
            }
        }
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            UserValue user = GlobalModel.GetUser();
            // Only Fate and Fighting reset their slot on click. Ghost and HellBattle badges
            // therefore show again on the next CommitData while their slot is still 1.
            if (mData.ToString() == "Fate")
            {
                user.ext_icon[7] = 0;
            }
            else if (mData.ToString() == "Fighting")
            {
                user.ext_icon[16] = 0;
            }
            // The handler receives an empty type, with the name as data.
            eventHandler(string.Empty, mData.ToString());
            // The badge is hidden right away, because the slot change above only affects later
            // CommitData calls.
            if (numberFlag.gameObject.activeSelf)
            {
                numberFlag.gameObject.SetActive(false);
            }
        }
        // This log runs even when no handler is set.
        Logger.Log("当前选择历练：" + mData);
    }
}
