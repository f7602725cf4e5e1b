using UnityEngine;

/// <summary>
/// The root script of a module: an XController sits on the module prefab Modules/X/XModule and loads
/// the module's other prefabs by name.
/// </summary>
public class Controller : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// A prefab of this module, e.g. Load("MailItemRenderer") in MailController loads Modules/Mail/MailItemRenderer.
    /// </summary>
    protected GameObject Load(string name)
    {
        string module = GetType().Name;
        if (module.EndsWith("Controller"))
        {
            module = module.Substring(0, module.Length - "Controller".Length);
        }
        return AssetManager.LoadAtModule(name, module);
    }

    /// <summary>
    /// The list at path under this root, with rows of this module's prefab itemRenderer; row events go
    /// to eventHandler.
    /// </summary>
    protected UIListContent GetList(string path, string itemRenderer, TypeEventHandler eventHandler)
    {
        UIListContent list = UnityHelper.Get<UIListContent>(transform, path);
        list.ItemRenderer = Load(itemRenderer);
        list.eventHandler = eventHandler;
        return list;
    }

    /// <summary>
    /// The panel of this module named name, made under the module the first time, shown again later.
    /// </summary>
    protected T Open<T>(T panel, string name) where T : Component
    {
        if (panel == null)
        {
            GameObject go = Instantiate(Load(name)) as GameObject;
            go.name = name;
            go.transform.SetParent(transform, false);
            panel = go.GetComponent<T>();
        }
        panel.gameObject.SetActive(true);
        return panel;
    }
}
