/*
 * Keeps the box presents data received under command 18 with 24, and hands out its rewards as a
 * list collection for the view.
 */
using UnityEngine;

public class BoxPresentsModel : Model 
{
	SocketManager mSocketManager;
	public PresentsValue boxPresentsValue;
	public ListCollection presentsRewardCollection;

	public BoxPresentsModel ():base()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, BoxPresentsCMD.GET_BOX_PRESENTS_DATA, GetBoxPresentsDataCallback); 
	}

	void GetBoxPresentsDataCallback (ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"],true))
		{
			// The whole response is mapped onto PresentsValue and kept in the public field.
			// Observers get null and read that field instead.
			boxPresentsValue = ObjectHelper.Get<PresentsValue>(response);
			NotifyAnObserver(BoxPresentsType.GET_BOX_PRESENTS_VALUE_SUCCEED, null);
		}
	}
	
	public ListCollection GetPresentsRewardCollection()
	{
		// Each call discards the previous collection and builds a new one from can_get_reward, so
		// boxPresentsValue must already be set.
		if (presentsRewardCollection != null)
		{
			presentsRewardCollection.Clear();
			presentsRewardCollection = null;
		}
		presentsRewardCollection = new ListCollection();
		foreach (ResourceValue reward in boxPresentsValue.can_get_reward)
		{
			presentsRewardCollection.Add(reward);
		}
		return presentsRewardCollection;
	}
	
	public void DoGetBoxPresents()
	{
		mSocketManager.PushMessage(24, BoxPresentsCMD.GET_BOX_PRESENTS_DATA, null);
	}

}

public class BoxPresentsCMD
{
	public const int GET_BOX_PRESENTS_DATA = 18;
}

public class BoxPresentsType
{
	public const string GET_BOX_PRESENTS_VALUE_SUCCEED = "get_boxs_presents_value_succeed";
}
