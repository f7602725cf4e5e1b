/// <summary>
/// One growth project entry, holding its level, gold amount and status.
/// </summary>
public class GrowthProjectItemValue
{
    public int gold;
    public int level;
    public int status;
}
