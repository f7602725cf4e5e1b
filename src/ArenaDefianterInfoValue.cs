public class ArenaDefianterInfoValue
{
    public string defeated;
    public string family_name;
    public string hero;
    public string nickname;
    public int order_num;
    public object[] reward;
    public string rewards_level;
    public int user_level;
    public int userid;

    /// <summary>
    /// Takes over every field of value, so a shown row can be refreshed in place.
    /// </summary>
    public void Copy(ArenaDefianterInfoValue value)
    {
        defeated = value.defeated;
        family_name = value.family_name;
        hero = value.hero;
        nickname = value.nickname;
        order_num = value.order_num;
        reward = value.reward;
        rewards_level = value.rewards_level;
        user_level = value.user_level;
        userid = value.userid;
    }
}
