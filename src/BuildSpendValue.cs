/// <summary>
/// A spend entry: num of the kind named by the type string.
/// </summary>
public class BuildSpendValue
{
    public int num;
    public string type;
}
