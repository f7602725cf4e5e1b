using UnityEngine;

/// <summary>
/// Makes UI effects: the effect prefab Animations/UI/name under parent with its sound played; the
/// caller sets up and plays the returned animation.
/// </summary>
public class EffectManager
{
    public static UIAnimation Show(string name, string sound, Transform parent)
    {
        GameObject go = Object.Instantiate(AssetManager.Load(AssetURI.GetUIEffectsPath(name))) as GameObject;
        go.transform.SetParent(parent, false);
        if (!string.IsNullOrEmpty(sound))
        {
            AudioManager.GetInstance().PlaySound(sound);
        }
        return go.GetComponent<UIAnimation>();
    }
}
