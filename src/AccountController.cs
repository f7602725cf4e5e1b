/*
 * Runs a two-panel account window, with a login form and a registration form that share one close
 * button and one LoginModel. Start subscribes to the model's login and register notifications,
 * finds the inputs, fills the login form from PlayerPrefs and wires the buttons. OnDestroy removes
 * the same three subscriptions. Clicks check the inputs locally and pass requests to the model.
 * The model's replies then close the window or, after a registration, copy the new credentials
 * into the login form and log in with them.
 */
using UnityEngine;

public class AccountController : MonoBehaviour
{

    private GameObject mLogin;

    private GameObject mRegister;

    private UIInput mLoginUsername;

    private UIInput mLoginPassword;

    private UIInput mRegisterUsername;

    private UIInput mRegisterPassword1;

    private UIInput mRegisterPassword2;

    private LoginModel mModel;

    void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();
        mModel.AddObserver("LoginSucceed", OnLoginSucceed);
        mModel.AddObserver("RegisterSucceed", OnRegisterSucceed);
        mModel.AddObserver("RegisterFailed", OnRegisterFailed);
        mLogin = UnityHelper.GetObject(transform, "Login");
        mRegister = UnityHelper.GetObject(transform, "Register");
        mLoginUsername = UnityHelper.Get<UIInput>(mLogin, "Form/Username/Input");
        mLoginPassword = UnityHelper.Get<UIInput>(mLogin, "Form/Password/Input");
        mRegisterUsername = UnityHelper.Get<UIInput>(mRegister, "Form/Username/Input");
        mRegisterPassword1 = UnityHelper.Get<UIInput>(mRegister, "Form/Password1/Input");
        mRegisterPassword2 = UnityHelper.Get<UIInput>(mRegister, "Form/Password2/Input");
        // Fills the form from saved values. A successful login saves only the username and
        // overwrites the saved password with an empty string, so after that the password field
        // comes back empty.
        mLoginUsername.value = PlayerPrefs.GetString("username");
        mLoginPassword.value = PlayerPrefs.GetString("password");
        UIButton login = UnityHelper.GetButton(mLogin, "Login");
        // Both buttons are named "Register" but sit under different panels: the one in the login
        // panel switches panels, and the one in the register panel submits the form.
        UIButton register = UnityHelper.GetButton(mLogin, "Register");
        UIButton registerLogin = UnityHelper.GetButton(mRegister, "Register");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(login.onClick, OnLogin);
        EventDelegate.Add(register.onClick, OnRegister);
        EventDelegate.Add(registerLogin.onClick, OnRegisterLogin);
        EventDelegate.Add(close.onClick, OnClose);
    }

    void OnDestroy()
    {
        mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
        mModel.RemoveObserver("RegisterSucceed", OnRegisterSucceed);
        mModel.RemoveObserver("RegisterFailed", OnRegisterFailed);
    }

    #region Login

    private void OnLoginSucceed(object data)
    {
        AccountValue value = data as AccountValue;
        PlayerPrefs.SetString("username", value.username);
        PlayerPrefs.SetString("password", string.Empty);

        OnClose();
    }

    #endregion

    #region Register

    private void OnRegisterSucceed(object data)
    {
        LabelAlert.Show(data.ToString());
        // The credentials are copied before the register fields are cleared, because OnLogin reads
        // only the login inputs. OnClose runs first and restores the login panel for the next time
        // the window opens.
        mLoginUsername.value = mRegisterUsername.value;
        mLoginPassword.value = mRegisterPassword1.value;
        mRegisterUsername.value = string.Empty;
        mRegisterPassword1.value = string.Empty;
        mRegisterPassword2.value = string.Empty;

        OnClose();
        OnLogin();
    }

    private void OnRegisterFailed(object data)
    {
        Alert.Show(data.ToString());
    }

    #endregion

    private void OnLogin()
    {
        AccountValue value = new AccountValue();
        value.username = mLoginUsername.value;
        value.password = mLoginPassword.value;
        if (value.username.Length == 0 || value.password.Length == 0)
        {
            Alert.Show("账号或密码不能为空!!");
            return;
        }

        mModel.DoLogin(value);
    }

    private void OnRegister()
    {
        mLogin.SetActive(false);
        mRegister.SetActive(true);
    }

    private void OnRegisterLogin()
    {
        // The checks run in order: an empty username or first password, then a mismatch between
        // the two passwords.
        if (mRegisterUsername.value.Length == 0 || mRegisterPassword1.value.Length == 0)
        {
            Alert.Show("账号或密码不能为空！");
            return;
        }
        if (mRegisterPassword1.value != mRegisterPassword2.value)
        {
            Alert.Show("两次密码不一致！");
            return;
        }
        // AppStore builds call DoRegister and every other target calls DoTestRegister, both with
        // the same arguments.
        if (Config.Target == PlatformTarget.AppStore)
        {
            mModel.DoRegister(mRegisterUsername.value, mRegisterPassword1.value);
        }
        else
        {
            mModel.DoTestRegister(mRegisterUsername.value, mRegisterPassword1.value);
        }
    }

    private void OnClose()
    {
        // Hides the window and resets it to the login panel, so the next time it opens it starts
        // on login rather than register.
        gameObject.SetActive(false);
        mLogin.SetActive(true);
        mRegister.SetActive(false);
    }

}
