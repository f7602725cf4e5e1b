/*
 * A recharge summary holding AccPayRewardVO rows, pgold and time_str.
 */
using System.Collections.Generic;

public class AccPayVO
{
    public List<AccPayRewardVO> listvo;
    public int pgold;
    public string time_str;
}
