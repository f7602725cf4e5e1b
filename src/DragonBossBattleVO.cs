/// <summary>
/// Holds the values of a dragon boss battle as public fields, with no logic of its own.
/// </summary>
public class DragonBossBattleVO
{
    public int auto_attack;
    public int boss_id;
    public int cold_time;
    public int consume;
    public int ht_add;
    public int inspir_proc;
    public long max_boss_hp;
    public int reset_proc;
    public long[] self_hurt;
}
