/// <summary>
/// The game's own flow across modules.
/// </summary>
public class GameManager
{
    private static GameManager mInstance;

    public static GameManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Back to the login screen: the connection closes, every model is dropped, Login shows again.
    /// </summary>
    public void ReturnLogin()
    {
        SocketManager.GetInstance().Stop();
        ModelManager.Clear();
        ModuleManager.Show("Login");
    }
}
