/*
 * Two-choice dialog for one ExploreAdvValue. CommitData fills the title, the description and the
 * two toggle labels from the XmlExploreAdv row. Confirm sends DoMeeting with choice 1 or 2 through
 * onTrigger and then destroys the dialog.
 */
using System;
using UnityEngine;

public class UIExploreMeetSelector : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mName = UnityHelper.GetLabel(base.transform, "Title/Label");
		this.mDescription = UnityHelper.GetLabel(base.transform, "Description");
		this.mToggle1 = UnityHelper.Get<UIToggle>(base.transform, "Select1");
		this.mToggle2 = UnityHelper.Get<UIToggle>(base.transform, "Select2");
		this.mSelect1 = UnityHelper.GetLabel(this.mToggle1, "Label");
		this.mSelect2 = UnityHelper.GetLabel(this.mToggle2, "Label");
		UIButton confirmButton = UnityHelper.GetButton(base.transform, "Confirm");
		UIButton closeButton = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(confirmButton.onClick, new EventDelegate.Callback(this.OnClickConfirm));
		EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	protected override void CommitData()
	{
		ExploreAdvValue exploreAdvValue = this.mData as ExploreAdvValue;
		if (exploreAdvValue != null)
		{
			XmlExploreAdv xmlExploreAdv = XmlModel.Get<XmlExploreAdv>(exploreAdvValue.advid);
			if (xmlExploreAdv == null)
			{
				return;
			}
			this.mName.text = xmlExploreAdv.name;
			this.mDescription.text = xmlExploreAdv.dec;
			// select_dec holds the option texts separated by commas. With fewer than two parts the
			// toggle labels keep their old text, and any parts after the second are ignored.
			string[] options = xmlExploreAdv.select_dec.Split(new char[]
			{
				','
			});
			if (options.Length >= 2)
			{
				this.mSelect1.text = options[0];
				this.mSelect2.text = options[1];
			}
		}
	}

	private void OnClickConfirm()
	{
		if (!this.mToggle1.value && !this.mToggle2.value)
		{
			LabelAlert.Show("请先作出选择。", null);
			return;
		}
		// Toggle 1 on gives 1; otherwise toggle 2 must be on, which gives 2.
		int choice = (!this.mToggle1.value) ? 2 : 1;
		if (this.onTrigger != null)
		{
			this.onTrigger("DoMeeting", choice);
			this.OnClickClose();
		}
	}

	private void OnClickClose()
	{
		// The dialog is destroyed rather than hidden, so each use needs a new instance.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public TypeEventHandler onTrigger;

	private UILabel mName;

	private UILabel mDescription;

	private UILabel mSelect1;

	private UILabel mSelect2;

	private UIToggle mToggle1;

	private UIToggle mToggle2;
}
