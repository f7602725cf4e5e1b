using System.Collections.Generic;

/// <summary>
/// The box-presents activity as the server sends it (BoxPresentsModel): boxes opened so far, the count
/// of the next reward, and that reward.
/// </summary>
public class PresentsValue
{
    public int count;
    public int next_count;
    public string desc;
    public string time_str;
    public List<ResourceValue> can_get_reward;
}
