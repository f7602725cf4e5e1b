using System.Collections.Generic;

/// <summary>
/// The city screen's hint flags by name ("Sign", "SecretStore", "Bag", ...): a raised flag means
/// there is something to do there.
/// </summary>
public class CityModel : Model
{
    private Dictionary<string, bool> mFlags = new Dictionary<string, bool>();

    public bool GetFlag(string name)
    {
        bool flag;
        return mFlags.TryGetValue(name, out flag) && flag;
    }
}
