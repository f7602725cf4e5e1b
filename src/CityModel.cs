using System.Collections.Generic;

/// <summary>
/// The city screen's hint flags by name (Hero, Equip, Bag, Tactics, Mail, Activity ...): NavigationHelper
/// raises them when something can be done, the screens remove theirs when opened.
/// </summary>
public class CityModel : Model
{
    private Dictionary<string, bool> mFlags = new Dictionary<string, bool>();

    public void UpdateFlag(string name, bool value)
    {
        mFlags[name] = value;
    }

    /// <summary>
    /// A flag never raised is off.
    /// </summary>
    public bool GetFlag(string name)
    {
        bool value;
        return mFlags.TryGetValue(name, out value) && value;
    }
}
