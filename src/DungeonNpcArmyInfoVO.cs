/// <summary>
/// Plain record of npc_id with degree, fight, is_beat, show and an isPlay flag.
/// </summary>
public class DungeonNpcArmyInfoVO
{
    public int degree;
    public int fight;
    public int is_beat;
    public bool isPlay;
    public int npc_id;
    public int show;
}
