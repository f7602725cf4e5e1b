/// <summary>
/// Holds two ListCollections, list_score and list_task, beside an integer score.
/// </summary>
public class EverydayTaskValue
{
    public ListCollection list_score;
    public ListCollection list_task;
    public int score;
}
