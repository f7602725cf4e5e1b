using UnityEngine;

/// <summary>
/// The root of the "Create" module, shown by login for an account without a character: a name, a
/// sex (two toggles) and a confirm that creates the character (LoginModel.DoCreate), after which
/// the game enters as from the login screen.
/// </summary>
public class CreateController : Controller
{
    private const int MALE = 1;
    private const int FEMALE = 2;

    private UIInput mNameInput;
    private UIToggle mMaleToggle;
    private LoginModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();
        mModel.AddObserver("EnterSucceed", OnEnterSucceed);
        mModel.AddObserver("EnterFailed", OnFailed);
        mModel.AddObserver("CreateFailed", OnFailed);

        mNameInput = UnityHelper.Get<UIInput>(transform, "Name");
        mMaleToggle = UnityHelper.Get<UIToggle>(transform, "Male");
        UIToggle femaleToggle = UnityHelper.Get<UIToggle>(transform, "Female");
        mMaleToggle.group = femaleToggle.group = 1;
        mMaleToggle.value = true;

        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(confirm.onClick, OnConfirm);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
            mModel.RemoveObserver("EnterFailed", OnFailed);
            mModel.RemoveObserver("CreateFailed", OnFailed);
        }
        base.OnDestroy();
    }

    private void OnConfirm()
    {
        mModel.DoCreate(mNameInput.value, mMaleToggle.value ? MALE : FEMALE);
    }

    /// <summary>
    /// As LoginController: keeps the server and the config bundle version for the next start, then loads.
    /// </summary>
    private void OnEnterSucceed(object data)
    {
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

    private void OnFailed(object data)
    {
        Alert.Show(data.ToString());
    }
}
