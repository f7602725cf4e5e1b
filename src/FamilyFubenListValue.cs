/// <summary>
/// Plain record of three integers, fuid, num and status, with no behaviour.
/// </summary>
public class FamilyFubenListValue
{
    public int fuid;
    public int num;
    public int status;
}
