/*
 * Draws one row of the activity list. CommitData picks the background sprite for the activity key
 * held in mData and shows the numberFlag badge when the matching ext_icon slot of the GlobalModel
 * user is set. OnClick clears that slot and hides the badge, then passes the key to the list's
 * event handler, which ActivityController uses to open the activity.
 */
using UnityEngine;

public class UIActivityItemRenderer : UIItemRenderer
{
    public UISprite backGround;
    public UISprite numberFlag;

    protected override void Start()
    {
        base.Start();
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            UserValue user = GlobalModel.GetUser();
            // Slots 4, 5, 6, 10 and 14 belong to LockDemonTower, BossBattle, Diaoda, MatchMagical
            // and Explore. Clearing a slot here keeps the badge hidden the next time the row is
            // redrawn.
            if (mData.ToString() == "LockDemonTower")
            {
                user.ext_icon[4] = 0;
            }
            else if (mData.ToString() == "BossBattle")
            {
                user.ext_icon[5] = 0;
            }
            else if (mData.ToString() == "Diaoda")
            {
                user.ext_icon[6] = 0;
            }
            else if (mData.ToString() == "MatchMagical")
            {
                user.ext_icon[10] = 0;
            }
            else if (mData.ToString() == "Explore")
            {
                user.ext_icon[14] = 0;
            }

            // The key is passed as text, and the type argument is empty.
            eventHandler.Invoke(string.Empty, mData.ToString());

            numberFlag.gameObject.SetActive(false);
        }
        // Logged even when no handler is set.
        Logger.Log("当前选择活动：" + mData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            UserValue user = GlobalModel.GetUser();
            if (mData.ToString() == "LockDemonTower")
            {
                // LockDemonTower shows the badge for any positive value; the other badged keys
                // show it only for exactly 1.
                if (user.ext_icon[4] > 0)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "towerItem";
            }
            else if (mData.ToString() == "SnatchTreasure")
            {
                // SnatchTreasure and Copper set only the background and leave numberFlag as it
                // already is.
                backGround.spriteName = "duobaoItem";
            }
            else if (mData.ToString() == "BossBattle")
            {
                if (user.ext_icon[5] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "bosszhanItem";
            }
            else if (mData.ToString() == "Diaoda")
            {
                if (user.ext_icon[6] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "bosszhanItem";
            }
            else if (mData.ToString() == "MatchMagical")
            {
                if (user.ext_icon[10] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "doufaItem";
            }
            else if (mData.ToString() == "Copper")
            {
                backGround.spriteName = "copperItem";
            }
            else if (mData.ToString() == "Explore")
            {
                if (user.ext_icon[14] == 1)
                {
                    numberFlag.gameObject.SetActive(true);
                }
                else
                {
                    numberFlag.gameObject.SetActive(false);
                }
                backGround.spriteName = "explore";
            }
        }
    }
}
