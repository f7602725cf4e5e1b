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
    /// Heroes from its "heroes" list; the role and tactics lists come from it too.
    /// </summary>
    public void InitUser(object data)
    {
        User = ObjectHelper.Get<UserValue>(data);
        ASObject player = data as ASObject;
        Heroes = player != null && player.ContainsKey("heroes") ? ObjectHelper.Get<List<HeroValue>>(player["heroes"]) : new List<HeroValue>();
        InitRole(data);
        InitTactics(player);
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
    /// Fills the player's equipment, treasures, genuines, items (directs), treasure collection and
    /// costumes from the playerVO's lists "equipList", "treasureList", "genuineList", "directList",
    /// "treasureCollectList" and "dressList", and the lineup's fate attributes from its
    /// "fateAttribute"; a missing entry leaves its own.
    /// </summary>
    private void InitRole(object data)
    {
        ASObject role = (ASObject)data;
        Fill(Equips, role, "equipList");
        Fill(Treasures, role, "treasureList");
        Fill(Genuines, role, "genuineList");
        Fill(Directs, role, "directList");
        Fill(TreasuresCollect, role, "treasureCollectList");
        Fill(Dresses, role, "dressList");
        if (role.ContainsKey("fateAttribute"))
        {
            FateAttribute = ObjectHelper.Get<AttributeValue>(role["fateAttribute"]);
        }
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

    // Tactics (the list Tactics and GetTacticsByID are above, with the navigation checks)
    // The server pushes 31/11 with the fragments whose count changed ("fragmentList") after a compose
    // or a strengthen uses them.
    private const int TACTICS_MODULE = 31;
    private const int FRAGMENT_PUSH = 11;

    public List<TacticsFragmentValue> TacticsFragments = new List<TacticsFragmentValue>();
    public List<StoneValue> Stones = new List<StoneValue>();

    public GlobalModel()
    {
        SocketManager.GetInstance().RegisterCallback(TACTICS_MODULE, FRAGMENT_PUSH, FragmentCallback);
        SocketManager.GetInstance().RegisterCallback(TACTICS_MODULE, STONE_PUSH, StoneCallback);
    }

    /// <summary>
    /// The player's formations, fragments and stones from the playerVO's formList, fragmentList and
    /// stoneList; a missing list is empty.
    /// </summary>
    private void InitTactics(ASObject player)
    {
        Tactics = new List<TacticsValue>();
        TacticsFragments = new List<TacticsFragmentValue>();
        Stones = new List<StoneValue>();
        Fill(Tactics, player, "formList");
        Fill(TacticsFragments, player, "fragmentList");
        Fill(Stones, player, "stoneList");
    }

    private void FragmentCallback(ASObject response, ASObject request)
    {
        List<TacticsFragmentValue> temp = new List<TacticsFragmentValue>();
        ObjectHelper.SetValue(temp, response["fragmentList"]);
        for (int index = 0; index < temp.Count; index++)
        {
            NotifyAnObserver("UpdateTacticsFragment", UpdateTacticsFragment(temp[index]));
        }
    }

    /// <summary>
    /// The held stack of the fragment's etid takes its count in place (the screens hold the same
    /// object) and leaves the list at 0; an unknown etid is added. Returns the held stack.
    /// </summary>
    private TacticsFragmentValue UpdateTacticsFragment(TacticsFragmentValue value)
    {
        TacticsFragmentValue fragment = TacticsFragments.Find(f => f.etid == value.etid);
        if (fragment == null)
        {
            fragment = value;
            TacticsFragments.Add(fragment);
        }
        fragment.num = value.num;
        if (fragment.num <= 0)
        {
            TacticsFragments.Remove(fragment);
        }
        return fragment;
    }

    /// <summary>
    /// The held formation of the value's tid takes its level, exp, is_on and combine in place (the
    /// screens hold the same object); an unknown tid is added. Returns the held formation.
    /// </summary>
    public TacticsValue UpdateTactics(TacticsValue value)
    {
        TacticsValue tactics = GetTacticsByTID(value.tid);
        if (tactics == null)
        {
            Tactics.Add(value);
            return value;
        }
        tactics.level = value.level;
        tactics.exp = value.exp;
        tactics.is_on = value.is_on;
        tactics.combine = value.combine;
        return tactics;
    }

    public TacticsValue GetTacticsByTID(int tid)
    {
        return Tactics.Find(t => t.tid == tid);
    }

    public TacticsValue GetTacticsByActive()
    {
        return Tactics.Find(t => t.is_on == 1);
    }

    /// <summary>
    /// The held fragments that make formation fid (XmlFormationFragment.formation_id), or null.
    /// </summary>
    public TacticsFragmentValue GetTacticsFragmentByID(int fid)
    {
        return TacticsFragments.Find(f =>
        {
            XmlFormationFragment xff = XmlModel.Get<XmlFormationFragment>(f.item_id);
            return xff != null && xff.formation_id == fid;
        });
    }

    /// <summary>
    /// The held stone of the value's etid takes its fields in place (the screens hold the same
    /// object) and leaves the list once its num is 0; an unknown etid is added. Returns the held stone.
    /// </summary>
    public StoneValue UpdateStone(StoneValue value)
    {
        StoneValue stone = Stones.Find(s => s.etid == value.etid);
        if (stone == null)
        {
            stone = value;
            Stones.Add(stone);
        }
        stone.item_id = value.item_id;
        stone.level = value.level;
        stone.num = value.num;
        stone.suit = value.suit;
        stone.is_can = value.is_can;
        stone.wash_add = value.wash_add;
        if (stone.num <= 0)
        {
            Stones.Remove(stone);
        }
        return stone;
    }

    /// <summary>
    /// The stones inserted in tier suit.
    /// </summary>
    public List<StoneValue> GetStoneBySuit(int suit)
    {
        return Stones.FindAll(s => s.suit == suit);
    }

    /// <summary>
    /// The stones inserted in any tier (suit other than 0).
    /// </summary>
    public List<StoneValue> GetStoneAllSuit()
    {
        return Stones.FindAll(s => s.suit != 0);
    }

    // Tactics, part 2: stones (issue 8)
    // The server pushes 31/12 with the stones that changed ("stoneList", num 0 for those gone) when a
    // smelt or a sale uses them, before its reply.
    private const int STONE_PUSH = 12;

    private void StoneCallback(ASObject response, ASObject request)
    {
        List<StoneValue> temp = new List<StoneValue>();
        ObjectHelper.SetValue(temp, response["stoneList"]);
        for (int index = 0; index < temp.Count; index++)
        {
            NotifyAnObserver("UpdateStone", UpdateStone(temp[index]));
        }
    }
}
