using System.Collections.Generic;

/// <summary>
/// The city screen's hint flags by name ("Sign", "SecretStore", "Bag", ...): a raised flag means
/// there is something to do there. NavigationHelper raises them, the screens remove theirs when opened.
/// </summary>
public class CityModel : Model
{
    private Dictionary<string, bool> mFlags = new Dictionary<string, bool>();

    public void UpdateFlag(string name, bool value)
    {
        mFlags[name] = value;
    }

    public bool GetFlag(string name)
    {
        bool flag;
        return mFlags.TryGetValue(name, out flag) && flag;
    }
}
