/// <summary>
/// Plain record of four integers, tid, lv, cur and max, with no behaviour.
/// </summary>
public class FamilyTeachInfoValue
{
    public int cur;
    public int lv;
    public int max;
    public int tid;
}
