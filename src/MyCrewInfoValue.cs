/// <summary>
/// One member of the player's orb-grab team (GrabTeamWin); selected is 1 while picked.
/// </summary>
public class MyCrewInfoValue
{
    public int user_id;
    public string nick_name;
    public int img_id;
    public int battle_num;
    public bool have_call;
    public int selected;
}
