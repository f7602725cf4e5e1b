using UnityEngine;

/// <summary>
/// Loads prefabs and art through Resources; the callers instantiate what they get.
/// </summary>
public static class AssetManager
{
    public static GameObject Load(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    /// <summary>
    /// The prefab name of module, e.g. ("ChannelItemRenderer", "Login") loads Modules/Login/ChannelItemRenderer.
    /// </summary>
    public static GameObject LoadAtModule(string name, string module)
    {
        return Load(AssetURI.GetModulePath(module, name));
    }

    /// <summary>
    /// Shared art (icon atlases) of the Common folder.
    /// </summary>
    public static GameObject LoadAtCommon(string name)
    {
        return LoadAtModule(name, "Common");
    }

    /// <summary>
    /// Shared controls (goods icons, alerts, popups) of the Controls folder.
    /// </summary>
    public static GameObject LoadAtControls(string name)
    {
        return LoadAtModule(name, "Controls");
    }
}
