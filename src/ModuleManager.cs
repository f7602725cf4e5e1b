using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the game's modules by name: module X is the prefab Modules/X/XModule, made once under the one
/// "Modules" root object and kept until it is hidden with destroy.
/// </summary>
public static class ModuleManager
{
    private static readonly Dictionary<string, GameObject> mModules = new Dictionary<string, GameObject>();
    private static GameObject mRoot;

    /// <summary>
    /// Opens the module and closes (destroys) the others.
    /// </summary>
    public static void Show(string name)
    {
        Show(name, null, true);
    }

    /// <summary>
    /// Opens the module, or shows again the one already made. Data other than null goes to the root's
    /// UIScriptBehaviour. closeOthers destroys the other modules, so each opens fresh next time.
    /// </summary>
    public static void Show(string name, object data, bool closeOthers)
    {
        GameObject module;
        if (!mModules.TryGetValue(name, out module) || module == null)
        {
            module = Object.Instantiate(AssetManager.Load(AssetURI.GetModulePath(name))) as GameObject;
            module.name = name;
            module.transform.SetParent(GetRoot(), false);
            mModules[name] = module;
        }
        module.SetActive(true);
        if (closeOthers)
        {
            foreach (GameObject other in new List<GameObject>(mModules.Values))
            {
                if (other != null && other != module)
                {
                    Hide(other, true);
                }
            }
        }
        if (data != null)
        {
            foreach (UIScriptBehaviour script in module.GetComponents<UIScriptBehaviour>())
            {
                script.Data = data;
            }
        }
    }

    /// <summary>
    /// destroy: the module goes and Show makes it anew; else it is only deactivated. With no other module
    /// open, the city (Main) opens.
    /// </summary>
    public static void Hide(GameObject module, bool destroy)
    {
        if (destroy)
        {
            foreach (KeyValuePair<string, GameObject> pair in mModules)
            {
                if (pair.Value == module)
                {
                    mModules.Remove(pair.Key);
                    break;
                }
            }
            Object.Destroy(module);
        }
        else
        {
            module.SetActive(false);
        }
        foreach (GameObject other in mModules.Values)
        {
            if (other != null && other.activeSelf)
            {
                return;
            }
        }
        Show("Main", null, false);
    }

    private static Transform GetRoot()
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("Modules");
            Object.DontDestroyOnLoad(mRoot);
        }
        return mRoot.transform;
    }
}
