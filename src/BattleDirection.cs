/// <summary>
/// The side of a team battle: the local player's (Owner, drawn at the bottom as Self) or the enemy's.
/// </summary>
public enum BattleDirection
{
    Owner = 0,
    Self = Owner,
    Enemy = 1,
}
