/// <summary>
/// Config-table row: the hell-battle reward of a rank.
/// </summary>
public class XmlHellReward
{
    public string reward;
}
