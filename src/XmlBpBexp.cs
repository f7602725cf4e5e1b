/// <summary>
/// Config-table row: one guild building.
/// </summary>
public class XmlBpBexp
{
    public string name;
}
