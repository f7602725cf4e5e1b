/*
 * Keys of an elite fight: StartBattle sends eliteID to (4,5), never heroes.
 */
using System.Collections.Generic;

public class BattleEliteValue
{
    public int eliteID;
    public List<BattleArmyValue> heroes;
}
