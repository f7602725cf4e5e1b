/*
 * Holds the login session state and runs the login handshake with the game server and the platform
 * SDK. A platform login reports through OnPlatformCallback, which opens the socket to the chosen
 * channel and sends the login message. LoginCallback stores the returned UdidValue and, when
 * mIsEnter is set, continues into DoEnter, which either asks for character creation or sends the
 * enter message. The channel choice is shared through mChannelValue, which SetChannel overwrites
 * field by field. Results reach controllers only as named observer notifications.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;
using ASClient;

public class LoginModel : Model
{
	private SocketManager mSocketManager;
	private PlatformManager mPlatformManager;
	
	private AccountValue mLoginAccount;
	private ChannelValue mChannelValue;
	/// <summary>
	/// Server reply to the last successful login; DoEnter, DoCreate and DoRawEnter read it, so they
	/// need a login first.
	/// </summary>
	private UdidValue mParameter;
	
	/// <summary>
	/// Channel name at the time of the last successful login, used to tell whether a new login is
	/// needed.
	/// </summary>
	private string mLoginChannel;
	/// <summary>
	/// Set when a login should continue straight into entering the game; cleared after a successful
	/// enter.
	/// </summary>
	private bool mIsEnter;
	private ListCollection mChannelCollection;
	
	public ListCollection ChannelCollection
	{
		get { return mChannelCollection; }
	}
	
	public ChannelValue ChannelValue
	{ 
		get { return mChannelValue; } 
	}
	
	public UdidValue Parameter
	{
		get { return mParameter; }
	}
	
	public LoginModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mLoginAccount = new AccountValue();
		mChannelValue = new ChannelValue();
		
		// Handlers are keyed by the same module and action numbers used in the PushMessage calls
		// below, such as 99,1 for login and 1,2 for enter.
		mSocketManager.RegisterCallback(99,1,LoginCallback,true);
		mSocketManager.RegisterCallback(1,1,CreateCallback,true);
		mSocketManager.RegisterCallback(1,2,EnterCallback,true);	
		mSocketManager.RegisterCallback(1,10,ChangeCallback,true);
		
		mPlatformManager = PlatformManager.GetInstance();
		mPlatformManager.Callback = OnPlatformCallback;
		mPlatformManager.Initialize();
	}
	
	public void ParseConfigXml(string text)
	{
		if(text == null)
			return;

		SecurityParser parser = new SecurityParser();
		parser.LoadXml(text);
		SecurityElement element = parser.ToXml();
		if(element.Tag == "data")
		{
			Config.AppID = element.Attribute("appid");
			Config.Version = element.Attribute("version");
			Config.Channel = element.Attribute("channel");
			Config.Platform = element.Attribute("platform");
		}

		// The tracking call runs once per install: the isTrack flag defaults to 0 and is set to 1
		// the first time.
		int track = PlayerPrefs.GetInt("isTrack");
		if(track == 0)
		{
			PlayerPrefs.SetInt("isTrack",1);
			mPlatformManager.Tracking(0);
		}
	}
	
	public void ParseChannelXml(string text)
	{	
		SecurityParser parser = new SecurityParser();
		parser.LoadXml(text);
		SecurityElement element = parser.ToXml();
		
		// A new collection is built on every call, so channels from an earlier list are dropped.
		mChannelCollection = new ListCollection();
		if(element.Tag == "dataset")
		{
			Config.XmlPath = element.Attribute("datapath");
			Config.XmlVersion = int.Parse(element.Attribute("version"));
			Config.IsShowVip = element.Attribute("vip") != "0";
			
			string script = element.Attribute("script");
			string timeout = element.Attribute("timeout");
			// Attribute gives null for a missing attribute, so script and timeout are optional.
			// The version, id, port and flag attributes must be present integers, or int.Parse
			// throws.
			if(script != null)
			{
				Config.ScriptVersion = int.Parse(script);
			}
			if(timeout != null)
			{
				Config.Timeout = int.Parse(timeout);
			}
		}
		
		foreach(SecurityElement item in element.Children)
		{
			// Only children tagged data become channels; other children are ignored.
			if(item.Tag == "data")
			{
				ChannelValue value = new ChannelValue();
				value.id = int.Parse(item.Attribute("id"));
				value.name = item.Attribute("name");
				value.host = item.Attribute("host");
				value.port = int.Parse(item.Attribute("port"));
				value.flag = int.Parse(item.Attribute("flag"));
				value.isSelected = false;
				mChannelCollection.Add(value);
			}
		}
		
		ChannelValue lastValue = null;
		// The channel restored from PlayerPrefs is preferred when the new list still has one with
		// that name; otherwise the first listed channel is chosen.
		if(mChannelValue.name != string.Empty)
		{
			lastValue = GetChannelByName(mChannelValue.name);
		}
		
		if(lastValue == null)
		{
			lastValue = mChannelCollection[0] as ChannelValue;
		}
		
		if(lastValue != null)
		{
			SetChannel(lastValue, true);
			UpdateSelectChannel(lastValue.name);
		}
		
		NotifyAnObserver("LoadComplete", null);
	}
	
	private void LoginCallback(ASObject response,ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		mParameter = ObjectHelper.Get<UdidValue>(response["info"]);
		
		// Both the action result and the info type must report success.
		if(result.result == 1 && mParameter.type == "ok")
		{
			// Missing or empty credentials in the request are replaced with fixed defaults before
			// being copied into the stored account.
			if(!request.ContainsKey("userName") || request["userName"].ToString() == string.Empty)
			{
				request["userName"] = "username";
			}
			
			if(!request.ContainsKey("passWord") || request["passWord"].ToString() == string.Empty)
			{
				request["passWord"] = "123456";
			}
				
			// Recording the channel here lets DoEnter skip a second login on the same server.
			mLoginChannel = mChannelValue.name;
			mLoginAccount.username = request["userName"] as string;
			mLoginAccount.password = request["passWord"] as string;

			NotifyAnObserver("LoginSucceed", mLoginAccount);
			
			// Continues the enter flow started by DoEnter or by an SDK login.
			if(mIsEnter == true)
			{
				DoEnter();
			}
		}
		else
		{
			NotifyAnObserver("LoginFailed", result.msg);
		}
	}
	
	private void CreateCallback(ASObject response,ASObject request)
	{
		// This reply is read as the result itself, not from an actionResult field.
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if(result.result == 1)
		{
			// 创建成功后设置一次跳过引导。
			GuideModel guideModel = ModelManager.GetModel<GuideModel>();
			// After a successful creation the guide save point is stored, and then the enter
			// message is sent with the current login parameters.
			guideModel.DoSavePoint(1001);
			DoRawEnter();
		}
		else
		{
			NotifyAnObserver("CreateFailed", result.msg);
		}
	}
	
	private void EnterCallback(ASObject response,ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(result.result == 1)
		{
			// Cleared so that a later login reply does not enter again on its own.
			mIsEnter = false;

			GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
			globalModel.InitUser(response["playerVO"]);

			Config.IsLogined = true;

			NotifyAnObserver("EnterSucceed", null);
			
			if(Config.Target == PlatformTarget.BelraVelUC || Config.Target == PlatformTarget.Tencent || Config.Target == PlatformTarget.BelraVel)
			{
				// 调用第三方登陆
				PlatformManager.GetInstance().ExtraFunction("");
			}
		}
		else
		{
			NotifyAnObserver("EnterFailed", result.msg);
		}
	}
	
	private void ChangeCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,ActionResult.Type.LABEL))
		{
			GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
			// The new name is taken from the request, because only the result check is read from
			// the reply. It is copied to the main hero so both show the same name.
			globalModel.User.nickname = (string)request["nickname"];
			
			// 同步玩家名字
			HeroValue mainHeroValue = globalModel.GetMainHero();
			mainHeroValue.hero_name = globalModel.User.nickname;
			
			globalModel.NotifyAnObserver("UpdateUserAfter", null);
			
			NotifyAnObserver("ChangeNameSucceed", null);
		}
	}
	
	private void OnPlatformCallback(string type,object data)
	{
		if(type == "Sdk_Login")
		{
			ASObject value = data as ASObject;
			
			// Setting mIsEnter makes the login reply continue into DoEnter. The SDK object is sent
			// with the stored account and the current host added to it.
			if(value != null)
			{
				mIsEnter = true;
				
				value["userName"] = mLoginAccount.username;
				value["passWord"] = mLoginAccount.password;
				value["domin_name"] = mChannelValue.host;
				
				mSocketManager.Start(mChannelValue.host, mChannelValue.port);
				mSocketManager.PushMessage(99,1,value);
			}
		}
		else if(type == "Sdk_Logout")
		{	
			// 回到登陆界面。
			GameManager.GetInstance().ReturnLogin();
		}
		else if(type == "Sdk_Pay")
		{
			ShopModel model = ModelManager.GetModel<ShopModel>();
			ASObject tmpData = data as ASObject;
			
			// Payment is routed by target and Config.Platform; any other combination is ignored.
			if(Config.Target == PlatformTarget.Tencent)
			{
				if(tmpData != null)
				{
					if(Config.Platform == "android_qq")
					{
						model.DoQQPhoneRecharge(tmpData);
					}
					else if(Config.Platform == "android_weixin")
					{
						model.DoWeiXinRecharge(tmpData);
					}
				}
			}
			else if(Config.Target == PlatformTarget.AppStore)
			{
				if(tmpData != null)
				{
					if(Config.Platform == "ios_appstore")
					{
						model.DoAPPRecharge(tmpData);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first channel with a matching name, or null when no list is loaded or nothing
	/// matches.
	/// </summary>
	private ChannelValue GetChannelByName(string name)
	{
		if(mChannelCollection == null)
			return null;
			
		for(int i = 0; i < mChannelCollection.Count; i++)
		{
			ChannelValue value = mChannelCollection[i] as ChannelValue;
			if(value.name == name)
				return value;
		}
		return null;
	}
	
	private void UpdateSelectChannel(string name)
	{
		if(mChannelCollection == null)
			return;

		for(int i = 0; i < mChannelCollection.Count; i++)
		{
			ChannelValue value = mChannelCollection[i] as ChannelValue;
			bool select = value.name == name;
			// Only items whose state changes are pushed through UpdateItem, which leaves every
			// item with that name selected and clears the rest.
			if(value.isSelected != select)
			{
				value.isSelected = select;
				mChannelCollection.UpdateItem(value);
			}
		}
	}
	
	public void SetAccount(AccountValue value)
	{
		mLoginAccount.username = value.username;
		mLoginAccount.password = value.password;
	}
	
	public void SetChannel(ChannelValue value, bool notify)
	{
		// Fields are copied into the model's own object instead of keeping the argument, so later
		// changes to a list item do not alter the current channel; isSelected is not copied.
		Config.Host = value.host;
		
		mChannelValue.id = value.id;
		mChannelValue.name = value.name;
		mChannelValue.host = value.host;
		mChannelValue.port = value.port;
		mChannelValue.flag = value.flag;
		
		UpdateSelectChannel(value.name);
		
		if(notify)
		{
			NotifyAnObserver("SetChannel", value);
		}
	}

	public void DoEnter()
	{	
		if(mLoginAccount.username == string.Empty)
		{
			NotifyAnObserver("EnterFailed","请先登录一个账号!!");
			return;
		}
		
		// Example: after a login on server A, picking server B leaves mLoginChannel at A. A new
		// login then runs with mIsEnter set, and LoginCallback calls DoEnter again, which now
		// takes the else branch and acts on the reply's status.
		if(mLoginChannel == null || mLoginChannel != mChannelValue.name)
		{
			mIsEnter = true;
			DoLogin(mLoginAccount);
		}
		else
		{
			if(mParameter.status == 1)
			{
				NotifyAnObserver("CreateCharacter", null);
			}
			else if(mParameter.status == 2)
			{
				DoRawEnter();
			}
			else
			{
				NotifyAnObserver("EnterFailed","登录异常!!");
			}
		}
	}
	
	public void DoLogin(AccountValue account)
	{
		ASObject parameter = new ASObject();
		parameter["userName"] = account.username;
		parameter["passWord"] = account.password;
		parameter["domin_name"] = mChannelValue.host;
		parameter["platform_id"] = Config.Platform;
		
		// The socket is opened to the selected channel before the login message is queued.
		// DoCreate and DoRawEnter rely on this connection and do not start it themselves.
		mSocketManager.Start(mChannelValue.host,mChannelValue.port);
		mSocketManager.PushMessage(99,1,parameter);
	}
	
	public void DoCreate(string nickname, int sex)
	{
		ASObject parameter = new ASObject();
		parameter["p_name"] = mParameter.p_name;
		parameter["p_uid"] = mParameter.p_uid;
		parameter["userName"] = nickname;
		parameter["user_id"] = mParameter.user_id;
		parameter["server_id"] = mParameter.server_id;
		parameter["sex_id"] = sex;
		// The check key from the login reply is sent as the signature.
		parameter["sign"] = mParameter.check_key;
		parameter["domin_name"] = mChannelValue.host;
		
		mSocketManager.PushMessage(1,1,parameter);
	}
	
	public void DoRawEnter()
	{	
		ASObject parameter = new ASObject();
		parameter["p_uid"] = mParameter.p_uid;
		parameter["p_name"] = mParameter.p_name;
		parameter["user_id"] = mParameter.user_id;
		parameter["server_id"] = mParameter.server_id;
		parameter["sign"] = mParameter.check_key;
		parameter["domin_name"] = mChannelValue.host;
		
		mSocketManager.PushMessage(1,2,parameter);
	}
	
	/// <summary>
	/// The generic enter path passes an empty type; the QQ and WeChat buttons pass their platform
	/// names.
	/// </summary>
	public void DoPlatformLogin(string type = "")
	{
		mPlatformManager.Login(type);
	}
	
	public void DoChangeName(string nickname)
	{
		ASObject parameter = new ASObject();
		parameter["nickname"] = nickname;
		mSocketManager.PushMessage(1,10,parameter);
	}
	
	public void DoTestRegister(string username,string password)
	{
		IDictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("username",username);
		dic.Add("password",password);
		dic.Add("repassword",password);
		
		string url = "http://test-server.example/api/xy_dev/register.php";
		HttpHelper.CreatePostHttpResponse(url,dic,RegisterCallback,10000);
	}
	
	public void DoRegister(string username,string password)
	{
		IDictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("username",username);
		dic.Add("password",password);
		// The token is an MD5 of the username with a fixed suffix.
		dic.Add("token",MD5.Sum(username+"REGISTER_SALT_PLACEHOLDER"));
		
		string url = "http://"+mChannelValue.host+"/api/appstore/register.php";
		HttpHelper.CreatePostHttpResponse(url,dic,RegisterCallback,10000);
	}
	
	private void RegisterCallback(System.Object arg)
	{
		string result = arg.ToString();
		// The text error is treated as a failed request. Other replies are colon separated: for
		// example, ok:abc passes abc on, while a failure reply is expected to carry its message in
		// the third field.
		if(result == "error")
		{
			NotifyAnObserver("RegisterFailed","注册失败，请检查网络！");
		}
		else
		{
			Logger.Log("注册返回: "+result);
			string[] data = result.Split(new char[] { ':' });
			if(data[0] == "ok")
			{
				NotifyAnObserver("RegisterSucceed",data[1]);
			}
			else
			{
				NotifyAnObserver("RegisterFailed",data[2]);
			}
		}
	}
	
	public override void Destroy()
	{
		// Clearing the callback stops SDK events from reaching this model once it is destroyed.
		mPlatformManager.Callback = null;
		base.Destroy();
	}
}
