/*
 * Shows one wishing broadcast. Start finds the child Label and CommitData writes the value's
 * boardcast text to it, so a commit needs Start to have run first.
 */
using UnityEngine;

public class UIWishingBroadcastItemRenderer : UIItemRenderer
{
    private UILabel mText;

	protected override void Start () 
    {
        mText = UnityHelper.GetLabel(transform, "Label");
        base.Start();       
	}

    protected override void CommitData()
    {
        WishingBoardcastItemRendererValue value = (WishingBoardcastItemRendererValue)mData;
        mText.text = value.boardcast;
    }
}
