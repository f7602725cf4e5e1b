/// <summary>
/// A rune stone on the sell list (TacticsSellController) and whether it is ticked.
/// </summary>
public class StoneCheckValue
{
    public StoneValue stone;
    public bool isSelected;
}
