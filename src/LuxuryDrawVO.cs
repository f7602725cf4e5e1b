/*
 * Holds the luxury draw's state: its draw kinds, the reward goods, the current and maximum
 * counters for each level and for score, and a time text.
 */
using System.Collections.Generic;

public class LuxuryDrawVO
{
    public List<LuxuryDrawItem> item;
    public List<ResourceValue> item_reward;
    public int levelFirCur;
    public int levelFirMax;
    public int levelSpec;
    public int levelThreeCur;
    public int levelThreeMax;
    public int levelTwoCur;
    public int levelTwoMax;
    public int scoreCur;
    public int scoreMax;
    public string time_str;
}
