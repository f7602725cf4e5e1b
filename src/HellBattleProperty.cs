/// <summary>
/// One type and value pair from a hell-battle run's property list.
/// </summary>
public class HellBattleProperty
{
    public int type;
    public int value;
}
