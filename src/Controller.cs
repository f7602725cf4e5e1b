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
}
