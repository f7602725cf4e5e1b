/*
 * Full-height popup that lists either formations or stones. The type field picks the row prefab,
 * the title and whether the empty-list tip can show. Start sizes the background and scroll clip to
 * the screen height and hands handler to the list, so type and handler must be set before Start
 * and CommitData. The Back button reports "ClosePopup" to the handler.
 */
using System;
using UnityEngine;

public class UITacticsListPopup : UIScriptBehaviour
{
    /// <summary>
    /// Tactics uses TacticsItemRender rows, Stone1 uses TacticsStoneInsertRender, and Stone2 uses
    /// TacticsStonePutOnRender.
    /// </summary>
    public enum Type
    {
        Tactics,
        Stone1,
        Stone2
    }

    public Type type;

    public TypeEventHandler handler;

    private UILabel mTitle;
    private UILabel mTips;

    private UIListContent mListContent;

    protected override void Start()
    {
        UISprite panel = UnityHelper.GetSprite(transform, "Background");
        panel.height = Config.RealHeight - 276;

        UIPanel scroll = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 clip = scroll.baseClipRegion;
        // The clip is 20 units shorter than the background and hangs below the panel origin. With
        // RealHeight 1000, the background is 724 high and the clip is 704 high with y = -352, so
        // its top edge sits at 0.
        clip.w = Config.RealHeight - 296f;
        clip.y = -clip.w / 2f;
        scroll.baseClipRegion = clip;

        mTitle = UnityHelper.GetLabel(transform, "Top/Title");
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mListContent = UnityHelper.Get<UIListContent>(scroll, "ListContent");
        mListContent.eventHandler = handler;

        UIButton button = UnityHelper.GetButton(transform, "Top/Back");
        EventDelegate.Add(button.onClick, OnClickBack);

        base.Start();
    }

    #region IScriptBehaviour Methods
    protected override void CommitData()
    {
        ListCollection value = mData as ListCollection;
        if (value == null) { return; }

        if (type == Type.Tactics)
        {
            GameObject render = AssetManager.LoadAtModule("TacticsItemRender", "Tactics");
            mListContent.ItemRenderer = render;
            mListContent.DataProvider = value;
            // The tip stays hidden for formations; for stones it shows only when the list is
            // empty.
            mTips.gameObject.SetActive(false);
            mTitle.text = "选择阵法";
        }
        else if (type == Type.Stone1)
        {
            GameObject render = AssetManager.LoadAtModule("TacticsStoneInsertRender", "Tactics");
            mListContent.ItemRenderer = render;
            mListContent.DataProvider = value;
            mTips.gameObject.SetActive(value.Count == 0);
            mTitle.text = "选择符石";
        }
        else if (type == Type.Stone2)
        {
            GameObject render = AssetManager.LoadAtModule("TacticsStonePutOnRender", "Tactics");
            mListContent.ItemRenderer = render;
            mListContent.DataProvider = value;
            mTips.gameObject.SetActive(value.Count == 0);
            mTitle.text = "选择符石";
        }
    }
    #endregion

    private void OnClickBack()
    {
        if (handler != null)
        {
            handler("ClosePopup", null);
        }
    }
}
