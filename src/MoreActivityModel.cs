/// <summary>
/// The more-activities screen: defaultModule names the tab it opens on (the twinkle popup sets it).
/// </summary>
public class MoreActivityModel : Model
{
    public string defaultModule;
}
