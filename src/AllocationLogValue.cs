/*
 * A row holding a nickname, ResourceValue rewards and a time string.
 */
using System.Collections.Generic;

public class AllocationLogValue
{
    public string nickname;
    public List<ResourceValue> reward;
    public string timestr;
}
