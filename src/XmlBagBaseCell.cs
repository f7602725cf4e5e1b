/// <summary>
/// Config-table row: one bag item kind; stacking 1 when it stacks.
/// </summary>
public class XmlBagBaseCell
{
    public int stacking;
}
