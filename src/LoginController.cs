/*
 * Drives the login screen: on start it binds NGUI labels and buttons, subscribes to LoginModel
 * notifications and restores the saved account, channel and data versions from PlayerPrefs. It
 * then loads the bundled Config.xml, followed by the remote server list. Button handlers forward
 * to the model (direct enter, platform login, or a protocol popup shown once per name), and the
 * model answers through named notifications that update labels, show alerts or switch modules. The
 * download in flight is held in mLoader, which both the timeout callback and the download
 * coroutine check to decide which of them finishes the attempt. OnDestroy removes every observer
 * that InitEvent added.
 */
using System;
using System.Collections;
using UnityEngine;
using SystemObject = System.Object;
using ASClient;

public class LoginController : Controller
{
	private GameObject mAccountWindow;
	private GameObject mChannelWindow;
	
	private UILabel mAccountLabel;
	private UILabel mChannelLabel;
	private UISprite mChannelFlag;
	private UILabel mVersionLabel;

	/// <summary>
	/// Counts server list attempts: odd values load the main list and even values load the backup,
	/// and the count also scales the timeout.
	/// </summary>
	private int mRecount;
	/// <summary>
	/// Download in flight; set to null after a timeout so the coroutine knows its result was
	/// abandoned.
	/// </summary>
	private WWW mLoader;
	private LoginModel mModel;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<LoginModel>();
		
		AudioManager.GetInstance().PlayMusic("login_bg",true);
		InitView();
		InitEvent();
		// InitView must run before SetDefault, which writes mAccountLabel. SetDefault passes
		// notify false, so the restored channel does not trigger OnSetChannel before the list
		// loads.
		SetDefault();
		
		StartCoroutine(LoadChannelID());
	}

	protected override void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
			mModel.RemoveObserver("LoginFailed", OnLoginFailed);
			mModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
			mModel.RemoveObserver("EnterFailed", OnEnterFailed);
			mModel.RemoveObserver("CreateCharacter", OnCreateCharacter);
			mModel.RemoveObserver("SetChannel", OnSetChannel);
		}
		base.OnDestroy();
	}
	
	private void InitView()
	{
		mAccountLabel = UnityHelper.GetLabel(transform, "Bottom/AccountButton/Label");
		mChannelLabel = UnityHelper.GetLabel(transform, "Bottom/ChannelButton/Label");
		mChannelFlag = UnityHelper.GetSprite(transform, "Bottom/ChannelButton/Sprite");
		mVersionLabel = UnityHelper.GetLabel(transform, "Bottom/Version");
		
		string logo = Config.Target == PlatformTarget.Tencent ? "logo2" : "logo";
		UISprite sprite = UnityHelper.GetSprite(transform, "Logo");
		sprite.spriteName = logo;
	}
	
	private void InitEvent()
	{
		mModel.AddObserver("LoginSucceed", OnLoginSucceed);
		mModel.AddObserver("LoginFailed", OnLoginFailed);
		mModel.AddObserver("EnterSucceed", OnEnterSucceed);
		mModel.AddObserver("EnterFailed", OnEnterFailed);
		mModel.AddObserver("CreateCharacter", OnCreateCharacter);
		mModel.AddObserver("SetChannel", OnSetChannel);
		
		UIButton accountButton = UnityHelper.Get<UIButton>(transform, "Bottom/AccountButton");
		UIButton channelButton = UnityHelper.Get<UIButton>(transform, "Bottom/ChannelButton");
		UIButton enterButton = UnityHelper.Get<UIButton>(transform, "Bottom/EnterButton");
		UIButton qqButton = UnityHelper.Get<UIButton>(transform, "Bottom/QQButton");
		UIButton wxButton = UnityHelper.Get<UIButton>(transform, "Bottom/WXButton");
		
		EventDelegate.Add(accountButton.onClick, OnShowAccount);
		EventDelegate.Add(channelButton.onClick, OnShowChannel);
		EventDelegate.Add(enterButton.onClick, OnEnterGame);
		
		EventDelegate.Add(qqButton.onClick, OnQQEnter);
		EventDelegate.Add(wxButton.onClick, OnWXEnter);
		
		// 是否显示账号按钮
		bool showAccount = Config.Target == PlatformTarget.None || Config.Target == PlatformTarget.AppStore;
		accountButton.gameObject.SetActive(showAccount);
		
		// 是否显示进入游戏 || 第三方账号平台按钮
		bool showEnterButton = Config.Target != PlatformTarget.Tencent;
		enterButton.gameObject.SetActive(showEnterButton);
		qqButton.gameObject.SetActive(!showEnterButton);
		wxButton.gameObject.SetActive(!showEnterButton);
	}
	
	private void SetDefault()
	{
		// Missing PlayerPrefs keys read as empty strings and zero, so a first launch hands the
		// model an empty account and channel, and the label falls back to its placeholder text.
		AccountValue account = new AccountValue();
		account.username = PlayerPrefs.GetString("username");
		account.password = PlayerPrefs.GetString("password");
		
		ChannelValue channel = new ChannelValue();
		// OnEnterSucceed stores the name URL-escaped, so it is unescaped here.
		channel.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName"));
		channel.host = PlayerPrefs.GetString("channelHost");
		channel.port = PlayerPrefs.GetInt("channelPort");
		channel.flag = PlayerPrefs.GetInt("channelFlag");
		
		Config.XmlPath = PlayerPrefs.GetString("xmlpath");
		Config.XmlVersion = PlayerPrefs.GetInt ("xmlversion");
		Config.ScriptVersion = PlayerPrefs.GetInt ("scriptversion");
		
		mModel.SetAccount(account);
		mModel.SetChannel(channel, false);

		mAccountLabel.text = PlayerPrefs.GetString("username", "点击登录");
	}

	private IEnumerator LoadChannelID()
	{
		ConnectAlert.Show(false);

		string path = Application.streamingAssetsPath;
		if(path.IndexOf("file://") == -1)
		{
			path = "file://" + path;
		}
		path += "/Channel/Config.xml";
		
		WWW www = new WWW(path);
		yield return www;
		
		// ParseConfigXml ignores null text, and the version label is set only after Config.Version
		// has been filled.
		mModel.ParseConfigXml(www.text);
		www.Dispose();
		
		mVersionLabel.text = Config.Version;

		// 加载渠道
		StartCoroutine(LoadChannel());
	}

	private IEnumerator LoadChannel()
	{
		mRecount++;
		string path = string.Empty;
		
		// Example: the first call (mRecount 1) loads the main list with a 5 s timeout. A reload
		// makes it 2 and uses the backup with 10 s. The third attempt goes back to the main list,
		// still at 10 s because the factor is capped at 2.
		if(mRecount % 2 != 0)
	    {
			path = AssetURI.GetChannelXmlPath("Channel");
	    }
	    else
	    {			
			path = AssetURI.GetBackupChannelPath("Channel");
		}

		// 加上随机数
		int random = NGUITools.RandomRange(0, 9999);
		// A random query value makes each request URL differ, so an earlier cached response is not
		// reused.
		path += "?rnd=" + random;
		Logger.Log("Load Channel XML:" + path);
		
		float delayTime = Mathf.Min(mRecount, 2.0f) * 5.0f;
		UIDelayCall delayCall = UIDelayCall.Begin(gameObject, delayTime, LoadTimeout);
		
		// The local copy lets the check after the yield tell whether this download is still the
		// current one.
		WWW loader = mLoader = new WWW(path);
		yield return loader;
		
		// 超时后已放弃的加载（LoadTimeout 已释放它）
		if(loader != mLoader)
		{
			yield break;
		}
		
		if(mLoader.error == null)
		{
			mModel.ParseChannelXml(mLoader.text);
		}
		else
		{
			Logger.Log("Error:" + mLoader.error);
			// 加载失败
			// 服务器地址为空，则提示
			if(mModel.ChannelValue.host == string.Empty)
			{
				Alert.Show("加载服务器列表失败!\n请检查您的网络。");
			}
			else
			{
				mModel.SetChannel(mModel.ChannelValue, true);
			}
		}
		
		// Cancels the pending timeout so LoadTimeout does not fire for a finished download.
		Destroy(delayCall);
		mLoader.Dispose();
		
		ConnectAlert.Hide();

	}
	
	private void LoadTimeout()
	{
		// The null check keeps a finished or already timed-out download from being handled twice.
		// Clearing mLoader marks the attempt as abandoned for LoadChannel.
		if(mLoader != null)
		{
			ConnectAlert.Hide();
			mLoader.Dispose();
			mLoader = null;
			
			// The alert's single button calls ReloadChannel.
			Alert alert = Alert.Show("加载服务器列表超时!", string.Empty, Alert.Style.Single, null, ReloadChannel);
			alert.LabelYes = "重新加载";
		}
	}
	
	private void ReloadChannel(uint detail)
	{
		// LoadTimeout hid the connect overlay, so it is shown again. LoadChannel increments
		// mRecount and therefore switches to the other list source.
		ConnectAlert.Show(false);
		StartCoroutine(LoadChannel());
	}
	
	private void QuitApplication(uint detail)
	{
		Application.Quit();
	}

	private void ShowProtocol()
	{
		GameObject prefab = Load ("ProtocolWindow");
		GameObject protocol = Instantiate(prefab) as GameObject;
		PopupManager.AddPopup(protocol, true, true, transform);
		
		// ProtocolController fires this once-only observer when the player presses continue, which
		// leads to OnContinueGame.
		mModel.AddOnceObserver("ContinueGame",OnContinueGame);
	}
	
	private void OnShowAccount()
	{
		// The window is created on first use and only reactivated afterward.
		if(mAccountWindow == null)
		{
			GameObject prefab = Load ("AccountWindow");
			mAccountWindow = Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(mAccountWindow, true, true, transform);
		}
		mAccountWindow.SetActive(true);
	}
	
	private void OnShowChannel()
	{
		if(mChannelWindow == null)
		{
			GameObject prefab = Load ("ChannelWindow");
			mChannelWindow = Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(mChannelWindow, true, true, transform);
		}
		mChannelWindow.SetActive(true);
	}

	private void OnEnterGame()
	{
		// Target None enters through the game server directly. AppStore first shows the protocol
		// for a name that has not accepted it. Any other target goes to the platform SDK.
		if(Config.Target == PlatformTarget.None)
		{
			mModel.DoEnter();
		}
		else if(Config.Target == PlatformTarget.AppStore)
		{
			// The PlayerPrefs key is the account label text; 0, the default for an unset key,
			// means the protocol was not yet accepted under that name.
			int first = PlayerPrefs.GetInt(mAccountLabel.text);
			if(first == 0)
			{
				ShowProtocol();
			}
			else
			{
				mModel.DoPlatformLogin();
			}
		}
		else if(Config.Target != PlatformTarget.AppStore)
		{
			mModel.DoPlatformLogin();
		}
	}
	
	private void OnContinueGame(SystemObject data)
	{
		string username = mAccountLabel.text;
		// Marks the protocol as accepted for this name, so OnEnterGame skips it next time.
		PlayerPrefs.SetInt(username, 1);
		mModel.DoPlatformLogin();
	}
	
	private void OnQQEnter()
	{
		mModel.DoPlatformLogin("android_qq");
	}
	
	private void OnWXEnter()
	{
		mModel.DoPlatformLogin("android_weixin");
	}

	private void OnLoginSucceed(SystemObject data)
	{
		AccountValue account = data as AccountValue;
		mAccountLabel.text = account.username;
	}
	
	private void OnLoginFailed(SystemObject data)
	{
		Alert.Show(data.ToString());
	}
	
	private void OnEnterSucceed(SystemObject data)
	{
		// 首先保存账号和渠道信息
		PlayerPrefs.SetString("channelName", WWW.EscapeURL(mModel.ChannelValue.name));
		PlayerPrefs.SetString("channelHost", mModel.ChannelValue.host);
		PlayerPrefs.SetInt("channelPort", mModel.ChannelValue.port);
		PlayerPrefs.SetInt("channelFlag", mModel.ChannelValue.flag);
		
		PlayerPrefs.SetString("xmlpath", Config.XmlPath);
		PlayerPrefs.SetInt("xmlversion", Config.XmlVersion);
		PlayerPrefs.SetInt("scriptversion", Config.ScriptVersion);
		PlayerPrefs.Save();

		ModuleManager.Show("Load");
	}
	
	private void OnEnterFailed(SystemObject data)
	{
		Alert.Show(data.ToString());
	}
	
	private void OnCreateCharacter(SystemObject data)
	{
		ModuleManager.Show("Create");
	}
	
	private void OnSetChannel(SystemObject data)
	{
		ChannelValue channel = data as ChannelValue;
		mChannelLabel.text = channel.name;
			
		// For example, flag 3 selects the sprite flag_3; MakePixelPerfect resizes the widget to
		// that sprite.
		mChannelFlag.spriteName = "flag_" + channel.flag;
		mChannelFlag.MakePixelPerfect();
		mChannelFlag.enabled = true;
		
		ModuleManager.Show("PreAnnouncement",null,false);
		
	}
}
