/// <summary>
/// Config-table row: one vitality box of the daily tasks.
/// </summary>
public class XmlEverydayGift
{
    public int vitality_limit;
    public string vitality_reward;
}
