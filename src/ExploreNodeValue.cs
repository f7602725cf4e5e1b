/// <summary>
/// An area node in the controller's list, whose area_id is sent by DoExplore.
/// </summary>
public class ExploreNodeValue
{
    public int area_id;
    public int opened;
    public int wb;
    public int wpvp;
}
