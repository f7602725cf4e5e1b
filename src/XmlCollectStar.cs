/// <summary>
/// Config-table row: the star-collect rewards of a dungeon.
/// </summary>
public class XmlCollectStar
{
    public string reward1;
    public string reward2;
}
