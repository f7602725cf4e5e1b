/*
 * The hell-battle status HellBattleController gets with GetHellBattleResult.
 */
using System.Collections.Generic;

public class HellBattleVO
{
    public string break_start_time;
    public int consume_star;
    public int floor;
    public int hell_id;
    /// <summary>
    /// Nonzero shows the run's status panel instead of the entry.
    /// </summary>
    public int is_break;
    public List<HellBattleProperty> property;
    public int relive;
    public int reset_num;
    public int total_star;
}
