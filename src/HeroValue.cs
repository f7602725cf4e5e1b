public class HeroValue
{
    public int hero_id;
    public int hero_level;
    public string hero_name;
    public int htid;
    public int is_on;
    public int hpos;                        //lineup slot 1 to 6, 0 when none
    public int relive_level;
}
