/// <summary>
/// Common section of ExploreTotalValue, holding win and proc integers plus reward resources.
/// </summary>
public class ExploreCommonValue
{
    public int proc;
    public ResourceValue[] reward;
    public int win;
}
