/// <summary>
/// One dragon-orb toggle of the orb-grab page (UIPearlItemRenderer); selected is 1 while chosen.
/// </summary>
public class PearlToggleValue
{
    public int id;
    public int selected;
}
