/*
 * One digit column of the wishing roll. Start builds five number sprites in a grid. CommitData
 * resets the grid and fills the column: the target digit on top, random digits in between, and the
 * digit or '-' at the bottom. BeginTweenPosition tweens the grid from mRollStart to mRollEnd and
 * then reports finish_one_wishing_rolling with this column's index. Columns before the last report
 * halfway through the tween, and the last column reports when its tween ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWishingGoldCellItemRenderer : UIItemRenderer
{
    public int index;

    private UIGrid mGrid;

    /// <summary>
    /// This is the number of sprites per column. It also sets the roll distance and the tween
    /// duration, at 0.2 s per sprite.
    /// </summary>
    private int mMaxCount = 5;

    private TweenPosition mTweenPosition;

    Vector3 mRollEnd;
    Vector3 mRollStart;

    private List<UISprite> mNumbers;

	protected override void Start () 
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mNumbers = new List<UISprite>();
        // With five sprites the roll ends at y = -68 * 4 = -272.
        mRollEnd = new Vector3(0, -68*(mMaxCount-1), 0);
        mRollStart = new Vector3(0, 0, 0);
        InitView();
        base.Start();       
	}

    void InitView()
    {
        GameObject prefab = AssetManager.LoadAtModule("WishingGoldCellNumberItemRenderer", "Wishing");
        for (int i = 0; i < mMaxCount; i++)
        {
            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, -83 * i, 0);
            UISprite sprite = go.GetComponentInChildren<UISprite>();
            sprite.spriteName = "-";
            mNumbers.Add(sprite);
        }
        // Sprites get explicit positions above, but repositionNow lets the grid lay them out
        // again.
        mGrid.repositionNow = true;
    }

    protected override void CommitData()
    {
        WishingItemRendererValue value = (WishingItemRendererValue)mData;
        if (value != null)
        {
            // Each commit snaps the grid back to the start so that a new roll begins from the same
            // place.
            mGrid.transform.localPosition = mRollStart;
            if (value.gold != "-")
            {
                // The sprite name is the digit text itself, so the atlas is expected to hold
                // sprites named '0' to '9' and '-'.
                mNumbers[0].spriteName = value.gold.ToString();
                mNumbers[0].MakePixelPerfect();

                for (int i = 1; i < mMaxCount; i++)
                {
                    // NGUITools.RandomRange includes both bounds, so the filler digits range from
                    // 0 to 9.
                    mNumbers[i].spriteName = NGUITools.RandomRange(0, 9).ToString();
                    mNumbers[i].MakePixelPerfect();
                }
                // For a new result the bottom sprite shows '-'. For an old one it repeats the
                // digit, so the top and bottom sprites both carry it.
                if (!value.isOld)
                {
                    mNumbers[mMaxCount - 1].spriteName = "-";
                }
                else
                {
                    mNumbers[mMaxCount - 1].spriteName = value.gold.ToString();
                }
                
                mNumbers[mMaxCount - 1].MakePixelPerfect();
            }
            else
            {
                // A '-' value fills all five sprites with '-'.
                for (int i = 0; i < mMaxCount; i++)
                {
                    mNumbers[i].spriteName = value.gold.ToString();
                    mNumbers[i].MakePixelPerfect();
                }
            }
        }
    }

    public void BeginTweenPosition()
    {
        // With five sprites the tween lasts 1 s and eases in and out.
        mTweenPosition = TweenPosition.Begin(mGrid.gameObject, 0.2f*mMaxCount, mRollEnd);
        mTweenPosition.method = UITweener.Method.EaseInOut;

        // Columns before the last report through a delayed call after half the duration, which is
        // 0.5 s with five sprites. The last column waits for its tween's finish callback.
        if (index < mMaxCount - 1)
        {
            UpdateManager.GetInstance().DelayCall(OnFinishTweenPosition, 0.2f * mMaxCount / 2);
        }
        else
        {
            mTweenPosition.AddOnFinished(OnFinishTweenPosition);
        }
       
    }

    void OnFinishTweenPosition()
    {
        eventHandler("finish_one_wishing_rolling", index);
    }
}
