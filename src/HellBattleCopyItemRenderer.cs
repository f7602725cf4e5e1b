/*
 * Draws one difficulty choice in the run panel's list from a HellBattleCopyVO: name, name colour,
 * star count, head icon and frame sprites. The start button forwards the row's data through
 * eventHandler under the OnClick type string, which HellBattleCopyController compares against.
 */
using UnityEngine;

public class HellBattleCopyItemRenderer :UIItemRenderer
{
    #region property

    private UISprite mFrameColor;

    private UISprite mFrameBorder;

    private UISprite mIcon;

    private UILabel mLblName;

    private UISprite[] mStar;
        
    private UIButton mBtn;
    
    public static string OnClick = "OnClickStart";

    #endregion

    #region main

    protected override void Start()
    {
        Transform item = UnityHelper.Get<Transform>(transform, "GoodsItemRenderer");

        mFrameColor = UnityHelper.GetSprite(item, "Color");

        mFrameBorder = UnityHelper.GetSprite(item, "Border");

        mIcon = UnityHelper.GetSprite(item, "Icon");

        mLblName = UnityHelper.GetLabel(transform, "LabelName");

        mLblName.text = string.Empty;

        GameObject grid = UnityHelper.GetObject(transform, "Label/Grid");

        // Without the true argument, only sprites on active objects are found. The star sprites
        // must therefore be active when Start runs; they are then hidden.
        mStar = grid.GetComponentsInChildren<UISprite>();

        for (int i = 0; i < mStar.Length; i++)
        {
            mStar[i].gameObject.SetActive(false);
        }

        mBtn = UnityHelper.GetButton(transform, "BtnStart");

        EventDelegate.Add(mBtn.onClick, OnClickStart);

        base.Start();
    }

    private void OnClickStart()
    {
        if (eventHandler != null)
        {
            eventHandler(OnClick,mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleCopyVO ret = (HellBattleCopyVO)mData;

            mLblName.text = ret.name;

            // The colour and both frame sprite names are derived from type_level + 2. For example,
            // type_level 1 gives colour 3, "frame_color_3" and "item_frame_3".
            mLblName.color = ColorConfig.GetColor(ret.type_level + 2);

            mLblName.MakePixelPerfect();

            for (int i = 0; i < mStar.Length; i++)
            {
                mStar[i].gameObject.SetActive(false);
            }

            // ret.star must not exceed mStar.Length, or the loop indexes past the array.
            for (int i = 0; i < ret.star; i++)
            {
                mStar[i].gameObject.SetActive(true);
            }

            GameObject prefab = AssetManager.LoadAtCommon("HeadIcon");

            UIAtlas atlas = prefab.GetComponent<UIAtlas>();

            mIcon.atlas = atlas;

            mIcon.spriteName = ret.hell_head;

            mFrameColor.spriteName = ("frame_color_" + (ret.type_level + 2));

            mFrameBorder.spriteName = ("item_frame_" + (ret.type_level + 2));
        }        
    }

    #endregion
}
