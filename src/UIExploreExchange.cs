/*
 * Exchange dialog for one XmlExploreShop entry. CommitData shows the entry's name, resets the
 * quantity to 1 and computes the largest affordable quantity from the model's Paper and the
 * entry's exchange_cost. The four step buttons only write a new number into the input, and its
 * onChange handler keeps the value in range. Confirm sends the entry id and quantity to
 * ExploreModel.DoExchange and hides the dialog.
 */
using UnityEngine;
using ExploreModel = ModelManager.Explore.ExploreModel;

public class UIExploreExchange : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mModel = ModelManager.GetModel<ExploreModel>();
		this.mName = UnityHelper.GetLabel(base.transform, "Form/Name");
		this.mInput = UnityHelper.Get<UIInput>(base.transform, "Form/Input");
		UIButton reduceButton = UnityHelper.GetButton(base.transform, "Form/Reduce");
		UIButton reduce10Button = UnityHelper.GetButton(base.transform, "Form/Reduce10");
		UIButton increaseButton = UnityHelper.GetButton(base.transform, "Form/Increase");
		UIButton increase10Button = UnityHelper.GetButton(base.transform, "Form/Increase10");
		UIButton confirmButton = UnityHelper.GetButton(base.transform, "Confirm");
		UIButton cancelButton = UnityHelper.GetButton(base.transform, "Cancel");
		UIButton closeButton = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(this.mInput.onChange, new EventDelegate.Callback(this.OnChange));
		EventDelegate.Add(reduceButton.onClick, new EventDelegate.Callback(this.OnReduce));
		EventDelegate.Add(reduce10Button.onClick, new EventDelegate.Callback(this.OnReduce10));
		EventDelegate.Add(increaseButton.onClick, new EventDelegate.Callback(this.OnIncrease));
		EventDelegate.Add(increase10Button.onClick, new EventDelegate.Callback(this.OnIncrease10));
		EventDelegate.Add(confirmButton.onClick, new EventDelegate.Callback(this.OnConfirm));
		EventDelegate.Add(cancelButton.onClick, new EventDelegate.Callback(this.OnCancel));
		EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClose));
		base.Start();
	}

	protected override void CommitData()
	{
		XmlExploreShop xmlExploreShop = this.mData as XmlExploreShop;
		if (xmlExploreShop != null)
		{
			this.mName.text = xmlExploreShop.name;
			this.mInput.value = "1";
			// Integer division gives the affordable count, and it is never below 1. For example,
			// Paper 25 with exchange_cost 10 gives 2, while Paper 5 gives 0, which is raised to 1.
			this.mMax = Mathf.Max(this.mModel.Paper / xmlExploreShop.exchange_cost, 1);
		}
	}

	/// <summary>
	/// Every edit, including those from the step buttons, goes through this clamp into 1..mMax.
	/// With mMax 2, pressing +10 from 1 sets 11, which is clamped back to 2; an emptied field reads
	/// as 0 and goes back to 1.
	/// </summary>
	private void OnChange()
	{
		int.TryParse(this.mInput.value, out int count);
		this.mInput.value = Mathf.Max(Mathf.Min(count, this.mMax), 1).ToString();
	}

	/// <summary>
	/// Pressing this at 1 writes 0, which OnChange pulls back to 1.
	/// </summary>
	private void OnReduce()
	{
		int num = int.Parse(this.mInput.value) - 1;
		this.mInput.value = num.ToString();
	}

	private void OnReduce10()
	{
		int num = int.Parse(this.mInput.value) - 10;
		this.mInput.value = num.ToString();
	}

	private void OnIncrease()
	{
		int num = int.Parse(this.mInput.value) + 1;
		this.mInput.value = num.ToString();
	}

	private void OnIncrease10()
	{
		int num = int.Parse(this.mInput.value) + 10;
		this.mInput.value = num.ToString();
	}

	/// <summary>
	/// Sends the quantity currently in the input, which OnChange has already clamped, and then
	/// hides the dialog.
	/// </summary>
	private void OnConfirm()
	{
		XmlExploreShop xmlExploreShop = this.mData as XmlExploreShop;
		int num = int.Parse(this.mInput.value);
		this.mModel.DoExchange(xmlExploreShop.id, num);
		this.OnClose();
	}

	private void OnCancel()
	{
		this.OnClose();
	}

	/// <summary>
	/// Confirm, Cancel and Close all only deactivate the object, so the same dialog object can be
	/// reactivated later.
	/// </summary>
	private void OnClose()
	{
		base.gameObject.SetActive(false);
	}

	private UILabel mName;

	private UIInput mInput;

	/// <summary>
	/// Upper bound for the quantity, set in CommitData and read by OnChange.
	/// </summary>
	private int mMax;

	private ExploreModel mModel;
}
