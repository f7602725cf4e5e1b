/// <summary>
/// One button of a manage-button list (UIButtonItemRenderer): its label and the kind it reports on click.
/// </summary>
public class ManageButtonValue
{
    public int ctype;
    public string name;
}
