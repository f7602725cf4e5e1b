/*
 * Shows a ManageButtonValue's name on a button. A click raises "Click_manage_button" with that
 * value's ctype, so the receiver can tell which action was chosen.
 */
using UnityEngine;

public class UIButtonItemRenderer : UIItemRenderer
{
	public UIButton button;
	public UILabel buttonName;
	
	
	protected override void Start()
	{
		base.Start();
		EventDelegate.Add(button.onClick, OnButton);
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			ManageButtonValue val = mData as ManageButtonValue;
			buttonName.text = val.name;
		}
	}
	
	private void OnButton()
	{
		AudioManager.PlayButtonSound();
		ManageButtonValue val = mData as ManageButtonValue;
		eventHandler("Click_manage_button", val.ctype);
	}
}
