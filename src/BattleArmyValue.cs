/// <summary>
/// Declares no members; BattleActivityDungeonValue holds a list of these as heroes.
/// </summary>
public class BattleArmyValue
{
}
