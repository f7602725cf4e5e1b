/*
 * Keys of a dungeon fight: StartBattle sends armyType, dungeonID and npcID, never heroes.
 */
using System.Collections.Generic;

public class BattleDungeonValue
{
    public int armyType;
    public int dungeonID;
    public List<BattleArmyValue> heroes;
    public int npcID;
}
