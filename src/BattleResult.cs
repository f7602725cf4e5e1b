/// <summary>
/// How a fight ended, as BattleModel tells its BattleFinish observers (as an int).
/// </summary>
public enum BattleResult
{
    Defeat = 0,
    Victory = 1,
}
