using ProtoBuf;

/// <summary>
/// One goods entry as rewards and costs give it: bid is the kind number of the reward strings
/// ("bid,id,num"), ctype its name ("item", "hero", ...), id the table id, num the count.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
public class ResourceValue
{
    public int id;
    public int num;
    public int tid;
    public int bid;
    public string ctype;

    /// <summary>
    /// The goods value of ctype that the goods renderers show: an equipment, item, treasure, dress,
    /// hero or their fragments carry id (and num where they count); the resource kinds are this value
    /// itself; an unset or unknown ctype has no goods form and gives null.
    /// </summary>
    public object ToValue()
    {
        return ToValue(ctype);
    }

    /// <summary>
    /// As ToValue, with the kind taken from bid instead of ctype.
    /// </summary>
    public object ToValueByBID()
    {
        return ToValue(GetCType(bid));
    }

    private object ToValue(string kind)
    {
        switch (kind)
        {
            case "item":
                EquipValue equip = new EquipValue();
                equip.item_id = id;
                return equip;
            case "item_freagment":
                EquipFragmentValue equipFragment = new EquipFragmentValue();
                equipFragment.item_id = id;
                equipFragment.num = num;
                return equipFragment;
            case "treasure":
                TreasureValue treasure = new TreasureValue();
                treasure.item_id = id;
                return treasure;
            case "treasure_freagment":
                TreasureFragmentValue treasureFragment = new TreasureFragmentValue();
                treasureFragment.item_id = id;
                return treasureFragment;
            case "dress":
                EquipDressValue dress = new EquipDressValue();
                dress.item_id = id;
                return dress;
            case "item_consume":
                DirectValue direct = new DirectValue();
                direct.item_id = id;
                direct.num = num;
                return direct;
            case "hero":
                HeroValue hero = new HeroValue();
                hero.hero_id = id;
                return hero;
            case "hero_fragment":
                HeroDebrisValue heroDebris = new HeroDebrisValue();
                heroDebris.id = id;
                heroDebris.num = num;
                return heroDebris;
            case "resource":
            case "silver":
            case "gold":
            case "star_gift":
            case "box":
            case "genuine_energy":
                return this;
        }
        return null;
    }

    /// <summary>
    /// The ctype of a reward-string kind number, 1 to 12; null for any other.
    /// </summary>
    private static string GetCType(int bid)
    {
        switch (bid)
        {
            case 1: return "item";
            case 2: return "item_freagment";
            case 3: return "treasure";
            case 4: return "treasure_freagment";
            case 5: return "dress";
            case 6: return "item_consume";
            case 7: return "hero";
            case 8: return "hero_fragment";
            case 9: return "resource";
            case 10: return "star_gift";
            case 11: return "box";
            case 12: return "genuine_energy";
        }
        return null;
    }
}
