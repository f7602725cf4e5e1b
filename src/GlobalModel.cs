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
        InitEquipment(data);
    }

    /// <summary>
    /// The player's own hero (hero_id is the user's hero_id), which carries the player's name; null
    /// when the hero list lacks it.
    /// </summary>
    public HeroValue GetMainHero()
    {
        return Heroes.Find(hero => hero.hero_id == User.hero_id);
    }

    // Costumes, equipment, treasures and fate attributes (issue 14)
    public List<EquipDressValue> Dresses = new List<EquipDressValue>();
    public List<EquipValue> Equips = new List<EquipValue>();
    public List<TreasureValue> Treasures = new List<TreasureValue>();
    public AttributeValue FateAttribute = new AttributeValue();

    /// <summary>
    /// Fills the costumes, equipment and treasures from the playerVO lists "dressList", "equipList"
    /// and "treasureList", and the lineup's fate attributes from its "fateAttribute"; a missing
    /// entry leaves an empty list (zero attributes).
    /// </summary>
    public void InitEquipment(object data)
    {
        ASObject player = data as ASObject;
        Dresses = player != null && player.ContainsKey("dressList") ? ObjectHelper.Get<List<EquipDressValue>>(player["dressList"]) : new List<EquipDressValue>();
        Equips = player != null && player.ContainsKey("equipList") ? ObjectHelper.Get<List<EquipValue>>(player["equipList"]) : new List<EquipValue>();
        Treasures = player != null && player.ContainsKey("treasureList") ? ObjectHelper.Get<List<TreasureValue>>(player["treasureList"]) : new List<TreasureValue>();
        FateAttribute = player != null && player.ContainsKey("fateAttribute") ? ObjectHelper.Get<AttributeValue>(player["fateAttribute"]) : new AttributeValue();
    }

    /// <summary>
    /// The costume worn (is_on 1), or null.
    /// </summary>
    public EquipDressValue GetSetupDress()
    {
        return Dresses.Find(dress => dress.is_on == 1);
    }

    /// <summary>
    /// A new list of the costumes not worn, in the order they came.
    /// </summary>
    public List<EquipDressValue> GetBackupDresses()
    {
        return Dresses.FindAll(dress => dress.is_on != 1);
    }

    /// <summary>
    /// Replaces the costume of the same etid with dress, or adds it.
    /// </summary>
    public void UpdateEquipDress(EquipDressValue dress)
    {
        int index = Dresses.FindIndex(old => old.etid == dress.etid);
        if (index >= 0)
        {
            Dresses[index] = dress;
        }
        else
        {
            Dresses.Add(dress);
        }
    }

    /// <summary>
    /// A new list of the equipment no hero wears (hpos 0).
    /// </summary>
    public List<EquipValue> GetBackupEquips()
    {
        return Equips.FindAll(equip => equip.hpos == 0);
    }
}
