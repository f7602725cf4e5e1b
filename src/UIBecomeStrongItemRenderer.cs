/*
 * Fills one row of the strength list from a List_StrongValue. The XmlBestrong row for its id
 * supplies the description, a level gate and whether rewards are shown. When rewards are shown, a
 * pool of goods renderers kept in mGame grows to the reward count and is reused across data
 * changes, with surplus ones hidden; otherwise the reward area is hidden and the row shrinks. The
 * buttons pass the table row, or its info text, to the owner through eventHandler. CommitData
 * relies on the fields Start sets.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIBecomeStrongItemRenderer:UIAdaptiveItemRenderer
{
	private Transform mTextCanvas;
	private UILabel mInfoLabel;
	private UISprite mCanvas;
	private UIButton mGoBtn;
	private UIButton mExclamationBtn;
	private UILabel mOpenLabel;
	
	private UIGrid mGrid;
	private UIScrollView mScrollView;
	private UIDragScrollView mDrag;
	private List<GameObject> mGame;
	
	private UISprite mBackground;
	private UIAutoSize mAutoSize;
	
	private Transform mCenter;
	
	protected override void Start()
	{
		mCenter = UnityHelper.Get<Transform>(transform,"Center");
		
		mBackground = UnityHelper.GetSprite(transform,"From/Background");
		mTextCanvas = UnityHelper.Get<Transform>(mCenter,"TextCanvas");
		mInfoLabel = UnityHelper.GetLabel(mTextCanvas,"InfoLabel");
		mCanvas = UnityHelper.GetSprite(transform,"Canvas");
		mGrid = UnityHelper.Get<UIGrid>(mCanvas,"List");
		mScrollView = mGrid.GetComponent<UIScrollView>();
		mGoBtn = UnityHelper.GetButton(mCenter,"GoBtn");
		mExclamationBtn = UnityHelper.GetButton(mCenter,"ExclamationBtn");
		mOpenLabel = UnityHelper.GetLabel(mCenter,"OpenLabel");
		
		mAutoSize = gameObject.GetComponent<UIAutoSize>();
		
		// This is the row's own drag component. Each pooled reward item is pointed at its scroll
		// view, so dragging on an item moves the outer list.
		mDrag = transform.GetComponent<UIDragScrollView>();
		
		mGame = new List<GameObject>();
		base.Start();
		EventDelegate.Add(mGoBtn.onClick,OnGo);
		EventDelegate.Add(mExclamationBtn.onClick,OnClickExclamation);
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			List_StrongValue list_score = mData as List_StrongValue;
			XmlBestrong xml_score = XmlModel.Get<XmlBestrong>(list_score.id);
			
			
			
			mInfoLabel.text = "[580e00]" + xml_score.item_info + "[-]";
			// Below the required level the go button is swapped for a label showing that level.
			// NGUI color tags wrap the text.
			if(GlobalModel.GetUser().level < xml_score.level_limit)
			{
				mOpenLabel.gameObject.SetActive(true);
				mGoBtn.gameObject.SetActive(false);
				mOpenLabel.text = "[fa0202]" + xml_score.level_limit + "级开启[-]";
			}
			else
			{
				mOpenLabel.gameObject.SetActive(false);
				mGoBtn.gameObject.SetActive(true);
			}


			if(xml_score.show_icon == 1)
			{
				mScrollView.ResetPosition();
				mTextCanvas.localPosition = new Vector3(-14,-31,0);
				mCanvas.gameObject.SetActive(true);
				mBackground.height = 181;
				mAutoSize.Resize();
				mCenter.localPosition = Vector3.one;
				GameObject GoodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
				
				// Creates renderers only for reward slots beyond the current pool. A pool of 2
				// with 5 rewards creates three, and fewer rewards create none.
				for(int i = mGame.Count;i<list_score.reward.Count;i++)
				{
					GameObject game = Instantiate(GoodsItemRenderer) as GameObject;
					game.transform.parent = mGrid.transform;
					game.transform.localScale = Vector3.one;
					game.transform.localPosition = Vector3.zero;
					
					UIDragScrollView drag_scrollview = game.AddComponent<UIDragScrollView>();
					drag_scrollview.scrollView = mDrag.scrollView;
					
					UIGoodsItemRenderer mGI = game.GetComponent<UIGoodsItemRenderer>();
					game.GetComponent<BoxCollider>().size = new Vector2(110,110);
					
					mGI.Data = list_score.reward[i];
					mGI.eventHandler = new TypeEventHandler(OnClickItem);
					mGame.Add(game);
				}
				// Binds data to each pooled item that has a reward and hides the rest, so a reused
				// row shows no rewards left from earlier data.
				for(int i = 0;i<mGame.Count;i++)
				{
					//遍历显示游戏物体
					mGame[i].gameObject.SetActive(i < list_score.reward.Count);
					if(i < list_score.reward.Count)
					{
						mGame[i].GetComponent<UIGoodsItemRenderer>().Data = list_score.reward[i];
					}
				}
				// Asks the grid to lay out its children again after visibility changes.
				mGrid.repositionNow = true;
			}
			else
			{
				mTextCanvas.localPosition = new Vector3(-14,-93,0);
				mCanvas.gameObject.SetActive(false);
				mBackground.height = 141;
				mCenter.localPosition = new Vector3(0,19,0);
			}
			
			// Runs in both branches after the height and positions are set, so the adaptive size
			// matches the final layout.
			mAutoSize.Resize();
			base.CommitData();
		}
	}
	
	/// <summary>
	/// Sends the whole XmlBestrong row, so the handler can pick the target from it.
	/// </summary>
	private void OnGo()
	{
		AudioManager.PlayButtonSound();
		List_StrongValue list_score = mData as List_StrongValue;
		XmlBestrong xml_score = XmlModel.Get<XmlBestrong>(list_score.id);
		eventHandler("Jump_module",xml_score);
	}
	
	/// <summary>
	/// Sends only the row's info text, under Woman_say.
	/// </summary>
	private void OnClickExclamation()
	{
		AudioManager.PlayButtonSound();
		List_StrongValue list_score = mData as List_StrongValue;
		XmlBestrong xml_score = XmlModel.Get<XmlBestrong>(list_score.id);
		eventHandler("Woman_say",xml_score.info);
	}
	
	/// <summary>
	/// Opens the item view only for clickGoodsItem events that carry data and ignores all other
	/// events.
	/// </summary>
	private void OnClickItem(string type,object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
