/*
 * Shows the last killer, the open times and a per-second countdown for a BossBattleVO. Setting
 * Data runs CommitData, which fills the labels and restarts the timer. Once the countdown passes
 * zero, the timer stops and the boss model is asked for fresh battle info.
 */
using UnityEngine;

public class BossBattleTimeKiller : UIAutoCommitBehaviour {

	public UILabel lblKiller;
	public UILabel lblTime;
	public UILabel lblNextTime;
	
	private BossBattleVO mData;

	void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}

	public override object Data
	{
		set
		{
			mData = value as BossBattleVO;
			InvalidNow();
		}
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			lblKiller.text = "上轮击杀："+mData.last_win_name.kname;
			lblKiller.MakePixelPerfect();
			
			lblTime.text = "开启时间："+mData.time_list;
			lblTime.MakePixelPerfect();


			lblNextTime.text = "下次开启时间："+SetLeftTime(mData.left_time);
			lblNextTime.MakePixelPerfect();
			// Removing the handler first stops repeated data from stacking a second ticking
			// handler.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(mData.left_time>0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
			}
		}
	}

	void TimeHandler()
	{
		mData.left_time --;
		lblNextTime.text = "下次开启时间："+SetLeftTime(Mathf.Max(mData.left_time, 0));
		lblNextTime.MakePixelPerfect();
		// The display is clamped at 0, so the refetch happens one tick after 00:00:00 is shown.
		if(mData.left_time < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

			BossBattleModel mBossBattleModel = ModelManager.GetModel<BossBattleModel>();
			mBossBattleModel.DoGetBossBattleRequest();

		}
	}


	string SetLeftTime(int time)
	{
		// For example, 3725 seconds gives h 1, m 2 and s 5, shown as 01:02:05. Hours are not
		// wrapped, so 100 hours prints as 100.
		int h = time / 3600;
		int m = (time / 60) % 60;
		int s = time % 60;

		string str = string.Empty;
		if(h < 10)
		{
			str += "0";
		}
		str += h + ":";

		if(m < 10)
		{
			str += "0";
		}
		str += m + ":";

		if(s < 10)
		{
			str += "0";
		}
		str += s;

		return str;
	}
}
