/// <summary>
/// The bag's state; DefaultOpen is the tab the Bag module opens on.
/// </summary>
public class BagModel : Model
{
    public static int DefaultOpen;
}
