/// <summary>
/// The recharge-relax activity (RechargeRelaxModel): the current day, the seconds left and the days
/// (RechargeRelaxAccListValue).
/// </summary>
public class RechargeRelaxValue
{
    public int curDay;
    public int remainingTime;
    public string time_str;
    public ListCollection listvo;
}
