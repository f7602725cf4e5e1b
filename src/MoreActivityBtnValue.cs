/// <summary>
/// One button of the guild's activity list (ArmyActivityWin); status 1 shows the red dot.
/// </summary>
public class MoreActivityBtnValue
{
    public int id;
    public string activityName;
    public string activityIcon;
    public string moduleName;
    public int status;
}
