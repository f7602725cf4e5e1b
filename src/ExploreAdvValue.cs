/// <summary>
/// An encounter keyed by advid, which DoMeeting sends and OnAnswerMeeting matches to remove it.
/// </summary>
public class ExploreAdvValue
{
    public int advid;
}
