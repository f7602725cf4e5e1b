/// <summary>
/// The text of one welfare activity (WelfareActivityModel).
/// </summary>
public class WelfareActivityValue
{
    public string title;
    public string time;
    public string description;
}
