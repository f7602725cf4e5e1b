/// <summary>
/// The friends' state; ShowType is the tab the Friend module opens on.
/// </summary>
public class FriendModel : Model
{
    public static int ShowType;
}
