using UnityEngine;

/// <summary>
/// The start object of the first scene: starts the managers (the socket, pumped every frame, and the
/// timers) and shows the Login module.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        SocketManager.GetInstance();
        UpdateManager.GetInstance();
        ModuleManager.Show("Login");
    }
}
