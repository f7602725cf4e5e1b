using System.Collections.Generic;

/// <summary>
/// The player's own data, read by most screens. Other models notify "UpdateUserAfter" on it
/// after they change the user.
/// </summary>
public class GlobalModel : Model
{
    public UserValue User;
    public List<HeroValue> Heroes = new List<HeroValue>();

    public static UserValue GetUser()
    {
        return ModelManager.GetModel<GlobalModel>().User;
    }

    /// <summary>
    /// Fills User from the playerVO of the enter reply (an ASObject of UserValue's fields), and
    /// Heroes from its "heroes" list.
    /// </summary>
    public void InitUser(object data)
    {
        User = ObjectHelper.Get<UserValue>(data);
        ASObject player = data as ASObject;
        Heroes = player != null && player.ContainsKey("heroes") ? ObjectHelper.Get<List<HeroValue>>(player["heroes"]) : new List<HeroValue>();
    }

    /// <summary>
    /// The player's own hero (hero_id is the user's hero_id), which carries the player's name; null
    /// when the hero list lacks it.
    /// </summary>
    public HeroValue GetMainHero()
    {
        return Heroes.Find(hero => hero.hero_id == User.hero_id);
    }
}
