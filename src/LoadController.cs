using System.Collections;
using UnityEngine;

/// <summary>
/// The root of the "Load" module, shown once the player has entered: downloads the config bundle
/// (Config.XmlPath, Config.XmlVersion), hands its tables to XmlModel, then opens the city ("Main").
/// </summary>
public class LoadController : Controller
{
    protected override void Start()
    {
        StartCoroutine(LoadXml());
    }

    private IEnumerator LoadXml()
    {
        WWW loader = new WWW(AssetURI.GetXmlBundlePath(Config.XmlPath, Config.XmlVersion));
        yield return loader;

        if (loader.error != null)
        {
            Logger.Log("Error:" + loader.error);
            Alert.Show("加载配置失败!\n请检查您的网络。");
            loader.Dispose();
            yield break;
        }

        XmlModel.Load(loader.bytes);
        loader.Dispose();
        ModuleManager.Show("Main");
    }
}
