/*
 * List item for one ExploreAdvValue: it shows the name from its XmlExploreAdv row, or an empty
 * label when the row is missing. When its button is clicked, it sends OpenMeeting with the item's
 * data through eventHandler.
 */
using UnityEngine;

public class UIExploreMeetRender : UIItemRenderer
{
	protected override void Start()
	{
		this.mLabel = UnityHelper.GetLabel(base.transform, "Label");
		UIButton button = UnityHelper.GetButton(base.transform, "Button");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickButton));
		base.Start();
	}

	protected override void CommitData()
	{
		ExploreAdvValue exploreAdvValue = this.mData as ExploreAdvValue;
		if (exploreAdvValue != null)
		{
			XmlExploreAdv xmlExploreAdv = XmlModel.Get<XmlExploreAdv>(exploreAdvValue.advid);
			if (xmlExploreAdv != null)
			{
				this.mLabel.text = xmlExploreAdv.name;
			}
			else
			{
				this.mLabel.text = string.Empty;
			}
		}
	}

	private void OnClickButton()
	{
		if (this.eventHandler != null)
		{
			this.eventHandler("OpenMeeting", this.mData);
		}
	}

	private UILabel mLabel;
}
