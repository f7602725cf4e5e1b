/// <summary>
/// What the MoreActivity screen shows: the tab to open first (defaultModule, a module name) and
/// the activity id of the tab shown (selectID). Notifies "ChangeActivity" when another tab of the
/// screen already shown is chosen.
/// </summary>
public class MoreActivityModel : Model
{
    public string defaultModule;

    public int selectID;
}
