/// <summary>
/// The shop's state; ShowType is the tab the Shop module opens on.
/// </summary>
public class ShopModel : Model
{
    public int ShowType;
}
