/// <summary>
/// Config-table row: the activity dungeon's coin rewards by damage (DungeonModel).
/// </summary>
public class XmlActivityCoins
{
    public string damage_rate;
    public string rewards_coins;
}
