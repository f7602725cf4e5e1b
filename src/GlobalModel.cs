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
        InitRole(data);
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

    // get stronger, treasure collection (issue 15)
    public List<EquipValue> Equips = new List<EquipValue>();
    public List<TreasureValue> Treasures = new List<TreasureValue>();
    public List<GenuineValue> Genuines = new List<GenuineValue>();
    public List<DirectValue> Directs = new List<DirectValue>();
    public List<CollectInfoVO> TreasuresCollect = new List<CollectInfoVO>();

    /// <summary>
    /// Fills the player's equipment, treasures, genuines, items (directs) and treasure collection from
    /// the playerVO's lists "equipList", "treasureList", "genuineList", "directList" and
    /// "treasureCollectList"; a missing list leaves its own.
    /// </summary>
    private void InitRole(object data)
    {
        ASObject role = (ASObject)data;
        Fill(Equips, role, "equipList");
        Fill(Treasures, role, "treasureList");
        Fill(Genuines, role, "genuineList");
        Fill(Directs, role, "directList");
        Fill(TreasuresCollect, role, "treasureCollectList");
    }

    private static void Fill(System.Collections.IList list, ASObject role, string key)
    {
        object value;
        if (role.TryGetValue(key, out value))
        {
            ObjectHelper.SetValue(list, value);
        }
    }

    /// <summary>
    /// The heroes in the lineup (is_on 1).
    /// </summary>
    public List<HeroValue> GetLineupHeroes()
    {
        return Heroes.FindAll(h => h.is_on == 1);
    }

    /// <summary>
    /// The partner (助阵) heroes (is_on 2).
    /// </summary>
    public List<HeroValue> GetPartnerHeroes()
    {
        return Heroes.FindAll(h => h.is_on == 2);
    }

    /// <summary>
    /// The hero in lineup slot pos (1 to 6), or null.
    /// </summary>
    public HeroValue GetHeroByHPos(int pos)
    {
        return pos > 0 ? Heroes.Find(h => h.hpos == pos) : null;
    }

    public List<EquipValue> GetEquipsByHPos(int pos)
    {
        return Equips.FindAll(e => pos > 0 && e.hpos == pos);
    }

    public List<TreasureValue> GetTreasuresByHPos(int pos)
    {
        return Treasures.FindAll(t => pos > 0 && t.hpos == pos);
    }

    public List<GenuineValue> GetGenuinesByHPos(int pos)
    {
        return Genuines.FindAll(g => pos > 0 && g.hpos == pos);
    }

    /// <summary>
    /// The item (direct) the player holds of table id id, or null.
    /// </summary>
    public DirectValue GetDirectByID(int id)
    {
        return Directs.Find(d => d.item_id == id);
    }

    public CollectInfoVO GetTreasuresCollectByID(int id)
    {
        return TreasuresCollect.Find(c => c.id == id);
    }

    // navigation checks (NavigationHelper): the player's tactics and collections (TreasuresCollect above)
    public List<TacticsValue> Tactics = new List<TacticsValue>();
    public List<DaoHengHeroValue> DaohengHeroes = new List<DaoHengHeroValue>();
    public List<CollectInfoVO> EquipCollect = new List<CollectInfoVO>();

    /// <summary>
    /// The owned tactics of the formation (its XmlFormation id), or null.
    /// </summary>
    public TacticsValue GetTacticsByID(int formationId)
    {
        return Tactics.Find(tactics => tactics.fid == formationId);
    }

    // Costumes, backup equipment and fate attributes (issue 14)
    public List<EquipDressValue> Dresses = new List<EquipDressValue>();
    public AttributeValue FateAttribute = new AttributeValue();

    /// <summary>
    /// Fills the costumes from the playerVO's list "dressList" and the lineup's fate attributes from
    /// its "fateAttribute"; a missing entry leaves its own.
    /// </summary>
    private void InitEquipment(object data)
    {
        ASObject role = (ASObject)data;
        Fill(Dresses, role, "dressList");
        if (role.ContainsKey("fateAttribute"))
        {
            FateAttribute = ObjectHelper.Get<AttributeValue>(role["fateAttribute"]);
        }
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
