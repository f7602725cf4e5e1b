/// <summary>
/// Holds seven integer fields of plain data, with no behavior of their own.
/// </summary>
public class LockDemonTowerData
{
    public int cur;
    public int gold;
    public int left_time;
    public int max;
    public int num;
    public int reset_num;
    public int status;
}
