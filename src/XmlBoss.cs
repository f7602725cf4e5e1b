/// <summary>
/// Config-table row: one dragon boss: its hero, damage rewards, inspire bonus and price.
/// </summary>
public class XmlBoss
{
    public int id;
    public int dragon_id;
    public int add_per;
    public int offer_need;
    public string damage_need;
    public string damage_lv;
    public string price;
}
