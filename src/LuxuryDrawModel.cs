/*
 * Handles the luxury draw server calls. The constructor registers socket callbacks for commands
 * 20, 21 and 22 of group 24, and each Do method pushes the matching request. Every callback checks
 * actionResult before acting. Open and draw results go to observers as a LuxuryDrawVO and a single
 * ResourceValue. The final-gift result is shown directly in a RewardPopup and is followed by a new
 * open request, so observers get fresh data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuxuryDrawModel : Model
{
	// 请求豪华抽奖UI
	public const string LUXURY_DRAW_OPEN_RESULT = "LuxuryDrawOpenResult";
	// 请求豪华抽奖
	public const string LUXURY_DRAW_AWARD_RESULT = "LuxuryDrawAwardResult";

	SocketManager mSocketManager;
	public LuxuryDrawModel()
	{
		mSocketManager = SocketManager.GetInstance ();
		// 请求豪华抽奖UI
		mSocketManager.RegisterCallback (24, 20, LuxuryDrawOpenCallback, true);
		// 请求豪华抽奖
		mSocketManager.RegisterCallback (24, 21, LuxuryDrawAwardCallback, true);
		// 领取最终大礼
		mSocketManager.RegisterCallback (24, 22, LuxuryDrawGiftCallback, true);
	}

	// 请求豪华抽奖UI
	private void LuxuryDrawOpenCallback (ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, true))
		{
			LuxuryDrawVO data = ObjectHelper.Get<LuxuryDrawVO>(response);
			NotifyAnObserver(LUXURY_DRAW_OPEN_RESULT, data);
		}
	}

	public void DoLuxuryDrawOpenRequest()
	{
		mSocketManager.PushMessage (24, 20, null);
	}

	// 请求豪华抽奖
	private void LuxuryDrawAwardCallback (ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, true))
		{
			// Only the won item is read from the draw response.
			ResourceValue data = ObjectHelper.Get<ResourceValue>(response["item"]);
			NotifyAnObserver(LUXURY_DRAW_AWARD_RESULT, data);
		}
	}

	public void DoLuxuryDrawAwardRequest(ASObject param)
	{
		mSocketManager.PushMessage (24, 21, param);
	}

	// 领取最终大礼
	private void LuxuryDrawGiftCallback (ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actionResult, true))
		{
			List<ResourceValue> data = ObjectHelper.Get<List<ResourceValue>>(response["item"]);
			RewardPopup.Show(data, null, string.Empty);
			// Reloads the activity so LUXURY_DRAW_OPEN_RESULT observers redraw with the claimed
			// state.
			DoLuxuryDrawOpenRequest ();
		}
	}
	
	public void DoLuxuryDrawGiftRequest()
	{
		mSocketManager.PushMessage (24, 22, null);
	}
}
