using System.Collections.Generic;

/// <summary>
/// One day of the recharge-relax activity (RechargeRelaxModel): gold recharged (cgold) against gold
/// needed (ngold), has 1 while claimable and 2 once claimed; day 999 is the luxury box.
/// </summary>
public class RechargeRelaxAccListValue
{
    public int day;
    public int cgold;
    public int ngold;
    public int has;
    public List<ResourceValue> reward;
}
