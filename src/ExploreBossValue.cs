/// <summary>
/// Boss section of ExploreTotalValue, holding win, lost and proc integers plus reward resources.
/// </summary>
public class ExploreBossValue
{
    public int lost;
    public int proc;
    public ResourceValue[] reward;
    public int win;
}
