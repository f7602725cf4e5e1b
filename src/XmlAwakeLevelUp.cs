/// <summary>
/// Config-table row: the awakening costs of a hero, by target level (spend_resouce_lv1, 2, ...).
/// </summary>
public class XmlAwakeLevelUp
{
    public string[] spend_resouce_lv;
}
