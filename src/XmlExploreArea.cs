/// <summary>
/// Config-table row: one explore area: its look, drops and opening needs.
/// </summary>
public class XmlExploreArea
{
    public string name;
    public string area_pic;
    public int area_basis;
    public string fighting_adv;
    public string open_need1;
    public string open_need2;
    public string boss_dropshow;
    public string explore_dropshow;
}
