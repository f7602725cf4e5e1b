/*
 * Runs the mail screen. Four tabs each request one mail type from MailModel, and the model's list,
 * no-mail and update notifications refresh a UIListContent backed by the model's per-type
 * collections. Page numbers are kept on the model, one per tab: loading more raises the current
 * tab's page before the request, and a no-mail reply lowers it again. After a load-more reply the
 * list springs down to bring the new mails into view, and item and reply-window events go through
 * OnEventHandler to other modules or model requests.
 */
using UnityEngine;

public class MailController : Controller 
{
	private UIToggle mTabAll;
	private UIToggle mTabFight;
	private UIToggle mTabFriends;
	private UIToggle mTabFamily;
	
	private UISprite mCanvas;
	private UIPanel mMailPanel;
	private UIListContent mMailList;
	
	private ReplyWin mReplyWin;
	private MailModel mModel;
	
	/// <summary>
	/// Type code sent as mtype: 3 all, 4 battle reports, 5 invitations, 6 other invitations; each
	/// tab handler sets its own code.
	/// </summary>
	private int mMailType;
	/// <summary>
	/// List size saved just before a load-more request; 0 means the next list update must not
	/// scroll.
	/// </summary>
	private int pageCount;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<MailModel>();
		mModel.CreateAllMail();
		mModel.AddObserver(MailModel.Get_mail_list_succ, OnGetMailList);
		mModel.AddObserver(MailModel.No_mail, OnNoMail);
		mModel.AddObserver(MailModel.Update_mail, OnUpdateMail);
		
		// Must run before the toggles get their handlers, because it is where they are looked up.
		InitializeView();

		EventDelegate.Add(mTabAll.onChange, OnAll);
		EventDelegate.Add(mTabFight.onChange, OnFight);
		EventDelegate.Add(mTabFriends.onChange, OnFriends);
		EventDelegate.Add(mTabFamily.onChange, OnFamily);

		NavigationHelper.RemoveFlag("Mail");
	}
	
	protected override void OnDestroy()
	{
		if(mModel != null)
		{ 
			mModel.RemoveObserver(MailModel.Get_mail_list_succ, OnGetMailList);
			mModel.RemoveObserver(MailModel.No_mail, OnNoMail);
			mModel.RemoveObserver(MailModel.Update_mail, OnUpdateMail);
		}
		base.OnDestroy ();
	}
	
	// 初始化页面
	private void InitializeView()
	{
		mTabAll = UnityHelper.Get<UIToggle>(transform, "Menu/TabAll");
		mTabFight = UnityHelper.Get<UIToggle>(transform, "Menu/TabFight");
		mTabFriends = UnityHelper.Get<UIToggle>(transform, "Menu/TabFriends");
		mTabFamily = UnityHelper.Get<UIToggle>(transform, "Menu/TabFamily");
		
		mCanvas = UnityHelper.GetSprite(transform, "Canvas");
		mReplyWin = UnityHelper.Get<ReplyWin>(transform, "ReplyWin");
		mReplyWin.eventHandler = OnEventHandler;
		mMailList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mMailList.ItemRenderer = Load("MailItemRenderer");
		mMailList.eventHandler = OnEventHandler;
		mMailPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		
		// The canvas and the scroll clip follow the screen height minus fixed margins of 286 and
		// 308.
		mCanvas.height = Config.RealHeight - 286;
		
		Vector4 clip = mMailPanel.baseClipRegion;
		clip.w = Config.RealHeight - 308;
		// The clip centre sits at minus half its height, so its top edge stays at the panel
		// origin; e.g. RealHeight 960 gives a height of 652 and a centre of -326.
		clip.y = -clip.w/2;
		mMailPanel.baseClipRegion = clip;
	}
	
	//全部邮件
	private void OnAll()
	{
		if(mTabAll.value)
		{
			mMailType = 3;
			ASObject request = new ASObject();
			request["mtype"] = mMailType;
			request["page_id"] = mModel.allPage;
			mModel.DoGetMailList(request);
		}
	}
	//战报邮件
	private void OnFight()
	{
		if(mTabFight.value)
		{
			mMailType = 4;
			ASObject request = new ASObject();
			request["mtype"] = mMailType;
			request["page_id"] = mModel.fightPage;
			mModel.DoGetMailList(request);
		}
	}
	//邀请邮件
	private void OnFriends()
	{
		if(mTabFriends.value)
		{
			mMailType = 5;
			ASObject request = new ASObject();
			request["mtype"] = mMailType;
			request["page_id"] = mModel.friendsPage;
			mModel.DoGetMailList(request);
		}
	}
	//其他邀请邮件
	private void OnFamily()
	{
		if(mTabFamily.value)
		{
			mMailType = 6;
			ASObject request = new ASObject();
			request["mtype"] = mMailType;
			request["page_id"] = mModel.familyPage;
			mModel.DoGetMailList(request);
		}
	}
	
	private void OnGetMailList(object data)
	{
		// The active tab decides which model collection backs the list.
		if(mTabAll.value)
		{
			mMailList.DataProvider = mModel.GetAllMail();
		}else if(mTabFight.value){
			mMailList.DataProvider = mModel.GetFightMail();
		}else if(mTabFriends.value){
			mMailList.DataProvider = mModel.GetFriendMail();
		}else if(mTabFamily.value){
			mMailList.DataProvider = mModel.GetFamilyMail();
		}
		OnMoveList();
	}
	
	private void OnNoMail(object data)
	{
		// An empty reply undoes the page increase made by load-more, so the next request asks for
		// the same page again.
		if(mTabAll.value)
		{
			mModel.allPage--;
		}else if(mTabFight.value){
			mModel.fightPage--;
		}else if(mTabFriends.value){
			mModel.friendsPage--;
		}else if(mTabFamily.value){
			mModel.familyPage--;
		}
	}
	
	//更新Beadgle
	private void OnUpdateMail(object data)
	{
		// Every branch updates the same list; nothing happens when no tab is on.
		if(mTabAll.value || mTabFight.value)
		{
			mMailList.DataProvider.UpdateItem(data);
		}else if(mTabFriends.value){
			mMailList.DataProvider.UpdateItem(data);
		}else if(mTabFamily.value){
			mMailList.DataProvider.UpdateItem(data);
		}
	}
	
	// 移动邮件面板的位置
	private void OnMoveList()
	{
		// Tab switches leave pageCount at 0, so only load-more results scroll.
		if(pageCount == 0)
		{
			return;
		}
		int scrollCount = pageCount-2;
		int mailTotalH = mMailList.itemSize * mMailList.DataProvider.Count;
		// Scrolls by pageCount - 2 items if at least a panel height of content stays below,
		// otherwise to the bottom. E.g. with itemSize 100, panel 600 and pageCount 10: 20 mails
		// give a total of 2000, and 2000 - 800 > 600, so it scrolls 800; 12 mails give 1200 - 800
		// = 400, so it scrolls 1200 - 600 = 600.
		int mailPageH = mailTotalH - mMailList.itemSize * scrollCount > mMailPanel.height ? mMailList.itemSize * scrollCount : mailTotalH - (int)mMailPanel.height;
		SpringPanel.Begin(mMailPanel.gameObject, new Vector3(0, mMailPanel.transform.localPosition.y + mailPageH, 0), 8f);
		// Reset so that later updates do not scroll again.
		pageCount = 0;
	}
	
	private void OnEventHandler(string type, object data)
	{
		switch (type) {
		case MailItemRenderer.Click_go_to_arena:
			ModuleManager.Show("Arena");
			break;
		case MailItemRenderer.Click_go_to_indiana:
			ModuleManager.Show("SnatchTreasure");
			break;
		case MailItemRenderer.Click_friend_reply:
			mReplyWin.gameObject.SetActive(true);
			mReplyWin.Data = data;
			break;
		case "Friends":
			mModel.DoDealMailCtypel(data as ASObject);
			break;
		case "Gang_invite":
			mModel.DoAssetFamilyInvite(data as ASObject);
			break;
		case "Send_new_mail":
			mModel.DoSendNewMail(data as ASObject);
			break;
		case "Get_more_mail":
			mModel.invalidate = true;
			ASObject request = new ASObject();
			request["mtype"] = mMailType;
			if(mTabAll.value)
			{
				// The += raises the tab's page on the model and sends the new value.
				request["page_id"] = mModel.allPage += 1;
			}else if(mTabFight.value){
				request["page_id"] = mModel.fightPage += 1;
			}else if(mTabFriends.value){
				request["page_id"] = mModel.friendsPage += 1;
			}else if(mTabFamily.value){
				request["page_id"] = mModel.familyPage += 1;
			}
			mModel.DoGetMailList(request);
			// Saved now, before the reply adds mails, so OnMoveList measures from the old end of
			// the list.
			pageCount = mMailList.DataProvider.Count;
			break;
		default:
			break;
		}
	}
}
