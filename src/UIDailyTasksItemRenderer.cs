/*
 * Fills one daily-task row from a List_taskValue and the XmlEveryday row for its id. It shows the
 * description, the activity reward, progress and a level gate, then picks a button state from
 * finish. Rewards come from the table's minor_reward text, parsed into a list and shown through a
 * pool of goods renderers in mGame; the pool only grows and is reused across data changes. Go and
 * receive clicks pass the table row, or the task itself, to the owner through eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIDailyTasksItemRenderer:UIAdaptiveItemRenderer
{
	private Transform mTextCanvas;
	private Transform mCenter;
	private UILabel mInfoLabel;
	private UILabel mVitalityLabel;
	private UILabel mOpenLabel;
	private UILabel mCompleteLabel;
	private UISprite mCanvas;
	
	private UIButton mGoBtn;
	private UIButton mReceiveBtn;
	private UISprite mCarryout;
	
	private UISprite mBackground;
	private UIAutoSize mAutoSize;
	
	private UIGrid mGrid;
	private UIScrollView mScrollView;
	private UIDragScrollView mDrag;
	private List<GameObject> mGame;
	protected override void Start()
	{
		mCenter = UnityHelper.Get<Transform>(transform,"Center");
		mBackground = UnityHelper.GetSprite(transform,"From/Background");
		mTextCanvas = UnityHelper.Get<Transform>(mCenter,"TextCanvas");
		mInfoLabel = UnityHelper.GetLabel(mTextCanvas,"InfoLabel");
		mVitalityLabel = UnityHelper.GetLabel(mCenter,"VitalityLabel");
		mOpenLabel = UnityHelper.GetLabel(mCenter,"OpenLabel");
		mCompleteLabel = UnityHelper.GetLabel(mCenter,"CompleteLabel");
		mCanvas = UnityHelper.GetSprite(transform,"Canvas");
		mGrid = UnityHelper.Get<UIGrid>(mCanvas,"List");
		mScrollView = mGrid.GetComponent<UIScrollView>();
		mGoBtn = UnityHelper.GetButton(mCenter,"GoBtn");
		mReceiveBtn = UnityHelper.GetButton(mCenter,"ReceiveBtn");
		mCarryout = UnityHelper.GetSprite(mCenter,"Carryout");
		mAutoSize = gameObject.GetComponent<UIAutoSize>();
		// Reward items get this drag component's scroll view, so dragging on them scrolls the
		// outer list.
		mDrag = transform.GetComponent<UIDragScrollView>();
		mGame = new List<GameObject>();
		base.Start();
		EventDelegate.Add(mGoBtn.onClick,OnGo);
		EventDelegate.Add(mReceiveBtn.onClick,OnReceive);
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			List_taskValue list_score = mData as List_taskValue;
			XmlEveryday xml_score = XmlModel.Get<XmlEveryday>(list_score.id);
			mInfoLabel.text = "[580e00]" + xml_score.mission_info + "[-]";
			mVitalityLabel.text = "[FD8817]" + xml_score.main_reward + "活跃度[-]";
			// Progress reads num over mission_limit, for example 3/5.
			mCompleteLabel.text = "[0BBE0A]完成进度:[-]" + "[fb3c33]" + list_score.num + "/" + xml_score.mission_limit + "[-]";
			// The level gate takes precedence over finish: below the required level no button or
			// stamp is shown.
			if(GlobalModel.GetUser().level < xml_score.level_limit)
			{
				mGoBtn.gameObject.SetActive(false);
				mReceiveBtn.gameObject.SetActive(false);
				mOpenLabel.gameObject.SetActive(true);
				mCarryout.gameObject.SetActive(false);
				mOpenLabel.text = "[fa0202]" + xml_score.level_limit + "级开启[-]";
			}
			else
			{
				// Finish 0 shows Go, 1 shows an enabled Receive button and 2 shows the completed
				// stamp. Any other value changes nothing, so a reused row keeps the visibility
				// from its previous data.
				switch(list_score.finish)
				{
				case 0:
					mGoBtn.gameObject.SetActive(true);
					mReceiveBtn.gameObject.SetActive(false);
					mOpenLabel.gameObject.SetActive(false);
					mCarryout.gameObject.SetActive(false);
					break;
				case 1:
					mGoBtn.gameObject.SetActive(false);
					mReceiveBtn.gameObject.SetActive(true);
					mOpenLabel.gameObject.SetActive(false);
					
					mReceiveBtn.isEnabled = true;
					mCarryout.gameObject.SetActive(false);
					break;
				case 2:
					mGoBtn.gameObject.SetActive(false);
					mReceiveBtn.gameObject.SetActive(false);
					mOpenLabel.gameObject.SetActive(false);
					
					mReceiveBtn.isEnabled = false;
					mCarryout.gameObject.SetActive(true);
					// With showAni set to 1, the stamp starts at 2.5 times its size and tweens to
					// normal size over 0.2 seconds. Otherwise its scale is reset directly, so a
					// reused row keeps no leftover scale.
					if(list_score.showAni == 1)
					{
						mCarryout.transform.localScale = Vector3.one * 2.5f;
						TweenScale.Begin(mCarryout.gameObject,0.2f,Vector3.one);
					}
					else
					{
						mCarryout.transform.localScale = Vector3.one;
					}
					break;
				}
			}

			if(xml_score.show_minor == 1)
			{
				mScrollView.ResetPosition();
				mTextCanvas.localPosition = new Vector3(-14,-31,0);
				mCanvas.gameObject.SetActive(true);
				mBackground.height = 181;
				mAutoSize.Resize();
				mCenter.localPosition = Vector3.one;
				GameObject GoodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
				// The reward text is parsed again on every commit, and the result drives both
				// loops below.
				ListCollection rewardList = GetRewardList(xml_score.minor_reward);
				// Creates renderers only for reward slots the pool lacks. With 1 pooled and 3
				// rewards, two are created.
				for(int i = mGame.Count;i<rewardList.Count;i++)
				{
					GameObject game = Instantiate(GoodsItemRenderer) as GameObject;
					game.transform.parent = mGrid.transform;
					game.transform.localScale = Vector3.one;
					game.transform.localPosition = Vector3.zero;
					
					UIDragScrollView drag_scrollview = game.AddComponent<UIDragScrollView>();
					drag_scrollview.scrollView = mDrag.scrollView;
					
					UIGoodsItemRenderer mGI = game.GetComponent<UIGoodsItemRenderer>();
					game.GetComponent<BoxCollider>().size = new Vector2(110,110);
					
					mGI.Data = rewardList[i];
					mGI.eventHandler = new TypeEventHandler(OnClickItem);
					mGame.Add(game);
				}
				// Binds data to each pooled item that has a reward and hides the surplus, so no
				// rewards from earlier data stay visible.
				for(int i = 0;i<mGame.Count;i++)
				{
					//遍历显示游戏物体
					mGame[i].gameObject.SetActive(i < rewardList.Count);
					if(i < rewardList.Count)
					{
						mGame[i].GetComponent<UIGoodsItemRenderer>().Data = rewardList[i];
					}
				}
				mGrid.repositionNow = true;
			}
			else
			{
				// Without rewards the text drops lower, the reward canvas is hidden and the row
				// uses the shorter 141 height.
				mTextCanvas.localPosition = new Vector3(-14,-94,0);
mCanvas.gameObject.SetActive(false);
				mBackground.height = 141;
mAutoSize.Resize();
mCenter.localPosition = new Vector3(0,19,0);
			}
			base.CommitData();
		}
	}
	private void OnGo()
	{
		AudioManager.PlayButtonSound();
		List_taskValue list_score = mData as List_taskValue;
		XmlEveryday xml_score = XmlModel.Get<XmlEveryday>(list_score.id);
		eventHandler("Jump_module",xml_score);
	}
	
	/// <summary>
	/// Passes the whole task value rather than just its id.
	/// </summary>
	private void OnReceive()
	{
		AudioManager.PlayButtonSound();
		List_taskValue list_score = mData as List_taskValue;
		eventHandler("Receive_awards",list_score);
	}

	/// <summary>
	/// Parses minor_reward in the same type, id and count format as the chest renderer, but returns
	/// a ListCollection. Unknown type codes leave ctype unset, and short entries throw
	/// IndexOutOfRangeException.
	/// </summary>
	private ListCollection GetRewardList(string listStr)
	{
		string[] entries = listStr.Split('|');
		ListCollection rewardList = new ListCollection();
		for(int i = 0;i<entries.Length;i ++)
		{
			string[] reward = entries[i].Split(',');
			ResourceValue vo = new ResourceValue();
			
			vo.id = int.Parse(reward[1]);
			vo.num = int.Parse(reward[2]);
			switch (int.Parse(reward[0]))
			{
			case 1:
				vo.ctype = "item";
				break;
			case 2:
				vo.ctype = "item_freagment";
				break;
			case 3:
				vo.ctype = "treasure";
				break;
			case 4:
				vo.ctype = "treasure_freagment";
				break;
			case 5:
				vo.ctype = "dress";
				break;
			case 6:
				vo.ctype = "item_consume";
				break;
			case 7:
				vo.ctype = "hero";
				break;
			case 8:
				vo.ctype = "hero_fragment";
				break;
			case 9:
				vo.ctype = "resource";
				break;
			case 10:
				vo.ctype = "star_gift";
				break;
			case 11:
				vo.ctype = "box";
				break;
			case 12:
				vo.ctype = "genuine_energy";
				break;
			}
			rewardList.Add(vo.ToValue());
		}
		return rewardList;
	}
	
	/// <summary>
	/// Only clickGoodsItem events that carry data open the item view.
	/// </summary>
	private void OnClickItem(string type,object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
