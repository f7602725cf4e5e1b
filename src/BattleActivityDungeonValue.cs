/*
 * Plain data holder pairing a dungeonID with a heroes list of BattleArmyValue entries.
 */
using System.Collections.Generic;

public class BattleActivityDungeonValue
{
    public int dungeonID;
    public List<BattleArmyValue> heroes;
}
