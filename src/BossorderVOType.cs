/// <summary>
/// The kind of a ranking row (TowerOrderVO.type); dungeon rows are tagged 1 (DungeonModel).
/// </summary>
public enum BossorderVOType
{
    Tower = 2,
}
