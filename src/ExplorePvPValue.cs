public class ExplorePvPValue
{
    public Unnamed_PvPRecord lost;
    public Unnamed_PvPRecord win;
}
