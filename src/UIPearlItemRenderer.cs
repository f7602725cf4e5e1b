/*
 * Icon for one pearl type. It shows "daoju_" plus the id at full opacity when selected is 1 and at
 * half opacity otherwise. Clicks are reported as "Change_grab_gradon_info" with the pearl id.
 */
using UnityEngine;

public class UIPearlItemRenderer : UIItemRenderer {

	private UISprite mPearlIcon;

	protected override void Start()
	{
		mPearlIcon = UnityHelper.GetSprite (transform, "Icon");
		
		base.Start ();

		UIEventListener.Get (mPearlIcon.gameObject).onClick = OnClickIcon;

	}
	
	
	protected override void CommitData()
	{
		if (mData != null) {

			PearlToggleValue value = mData as PearlToggleValue;

			mPearlIcon.spriteName = "daoju_"+ value.id;
			
			if(value.selected == 1)
			{
				mPearlIcon.alpha = 1f;
			}
			else
			{
				mPearlIcon.alpha = 0.5f;
			}
		}
	}
	
	
	private void OnClickIcon(GameObject go)
	{
		PearlToggleValue value = mData as PearlToggleValue;

		eventHandler.Invoke ("Change_grab_gradon_info",value.id);
		
	}
}
