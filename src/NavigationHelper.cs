/*
 * Turns changes in heroes, equipment, items and formation fragments into notice flags stored on
 * the CityModel under the keys "Hero", "Equip", "Bag" and "Tactics". Each Check method looks up
 * the changed entry's config through XmlModel.Get and, when its condition holds, calls
 * UpdateFlag(key, true). None of the Check methods clear a flag. A flag is cleared only through
 * RemoveFlag, and HasFlag reads its current state. The list overloads repeat the single-item test
 * and stop at the first match, because one hit already sets the shared flag.
 */
using System.Collections.Generic;


public class NavigationHelper
{
    /// <summary>
    /// 检测橙色高品质武将是否可激活
    /// </summary>
    /// <param name="value"></param>
    public static void CheckHero(HeroValue value)
    {
        // A missing config entry (null) leaves the flag untouched, and only qualities above 3
        // raise the Hero flag; no other hero state is consulted.
        XmlHero conf = XmlModel.Get<XmlHero>(value.hero_id);
        if (conf != null && conf.quality > 3)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Hero", true);
        }
    }
    /// <summary>
    /// 检测武将碎片是否可合成
    /// </summary>
    /// <param name="value"></param>
    public static void CheckHeroDebris(HeroDebrisValue value)
    {
        XmlHerosDebris conf = XmlModel.Get<XmlHerosDebris>(value.id);
        // Compares the owned fragment count with the config's compose_num, and equality counts, so
        // 10 fragments with compose_num 10 raise the Hero flag.
        if (conf != null && value.num >= conf.compose_num)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Hero", true);
        }
    }
    /// <summary>
    /// 检测武将碎片是否可合成
    /// </summary>
    /// <param name="list"></param>
    public static void CheckHeroDebris(List<HeroDebrisValue> list)
    {
        for (int k = 0; k < list.Count; k++)
        {
            XmlHerosDebris conf = XmlModel.Get<XmlHerosDebris>(list[k].id);
            if (conf != null && list[k].num >= conf.compose_num)
            {
                CityModel model = ModelManager.GetModel<CityModel>();
                model.UpdateFlag("Hero", true);
                // Breaks after the first composable entry because the flag is a single boolean, so
                // later entries could not change the outcome.
                break;
            }
        }
    }
    /// <summary>
    /// 检测橙色高品质装备是否可激活
    /// </summary>
    /// <param name="value"></param>
    public static void CheckEquip(EquipValue value)
    {
        XmlItemArm conf = XmlModel.Get<XmlItemArm>(value.item_id);
        // Applies the same quality rule as CheckHero, but raises the Equip flag.
        if (conf != null && conf.quality > 3)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Equip", true);
        }
    }
    /// <summary>
    /// 检测装备碎片是否可合成
    /// </summary>
    /// <param name="value"></param>
    public static void CheckEquipFragment(EquipFragmentValue value)
    {
        XmlItemFragment conf = XmlModel.Get<XmlItemFragment>(value.item_id);
        // need_part plays the role that compose_num plays for hero fragments: a count at or above
        // it raises Equip.
        if (conf != null && value.num >= conf.need_part)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Equip", true);
        }
    }
    /// <summary>
    /// 检测装备碎片是否可合成
    /// </summary>
    /// <param name="list"></param>
    public static void CheckEquipFragment(List<EquipFragmentValue> list)
    {
        for (int k = 0; k < list.Count; k++)
        {
            XmlItemFragment conf = XmlModel.Get<XmlItemFragment>(list[k].item_id);
            if (conf != null && list[k].num >= conf.need_part)
            {
                CityModel model = ModelManager.GetModel<CityModel>();
                model.UpdateFlag("Equip", true);
                break;
            }
        }
    }
    /// <summary>
    /// 检测丹药数量变化
    /// </summary>
    /// <param name="value"></param>
    public static void CheckDirect(DirectValue value)
    {
        XmlItemDirect conf = XmlModel.Get<XmlItemDirect>(value.item_id);
        // Only items whose config minor_type is below 4 touch the Bag flag; other minor types are
        // ignored.
        if (conf != null && conf.minor_type < 4)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Bag", true);
        }
    }
    /// <summary>
    /// 检测奇珍变化
    /// </summary>
    /// <param name="value"></param>
    public static void CheckTreasure(TreasureValue value)
    {
        XmlItemTreasure conf = XmlModel.Get<XmlItemTreasure>(value.item_id);
        // Uses the same quality above 3 threshold as heroes and equipment, but flags Bag.
        if (conf != null && conf.quality > 3)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Bag", true);
        }
    }
    /// <summary>
    /// 检测阵法碎片是否可合成
    /// </summary>
    /// <param name="value"></param>
    public static void CheckTactics(TacticsFragmentValue value)
    {
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("Tactics");
        // If no "Tactics" open-condition entry exists, the level gate is skipped entirely;
        // otherwise a player below open_point gets no Tactics notice.
        if (open != null && global.User.level < open.open_point)
        {
            return;
        }
        XmlFormationFragment conf = XmlModel.Get<XmlFormationFragment>(value.item_id);
        if (conf == null)
        {
            return;
        }
        // The fragment config only links to a formation, and the fragment count needed lives on
        // the formation config, so both lookups must succeed.
        XmlFormation fConf = XmlModel.Get<XmlFormation>(conf.formation_id);
        if (fConf == null)
        {
            return;
        }
        TacticsValue tactics = global.GetTacticsByID(conf.formation_id);//检测阵法是否已拥有
        // Needs an existing tactics record with combine equal to 0 plus enough fragments; a null
        // record means no flag.
        if (tactics != null && tactics.combine == 0 && value.num >= fConf.fragment_nums)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("Tactics", true);
        }
    }

    public static void CheckTactics(List<TacticsFragmentValue> list)
    {
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("Tactics");
        if (open != null && global.User.level < open.open_point)
        {
            return;
        }
        for (int j = 0; j < list.Count; j++)
        {
            XmlFormationFragment conf = XmlModel.Get<XmlFormationFragment>(list[j].item_id);
            if (conf == null)
            {
                // Unlike the single-item overload, a missing config skips only this entry with
                // continue instead of ending the whole check.
                continue;
            }
            XmlFormation fConf = XmlModel.Get<XmlFormation>(conf.formation_id);
            if (fConf == null)
            {
                continue;
            }
            TacticsValue tactics = global.GetTacticsByID(conf.formation_id);//检测阵法是否已拥有
            if (tactics != null && tactics.combine == 0 && list[j].num >= fConf.fragment_nums)
            {
                CityModel model = ModelManager.GetModel<CityModel>();
                model.UpdateFlag("Tactics", true);
                break;
            }
        }
    }
    /// <summary>
    /// 检测图鉴激活道具
    /// </summary>
    /// <param name="value"></param>
    public static void CheckCollect(DirectValue value)
    {
        // Only item 12093 is handled; every other item, and a null value, returns before any model
        // lookup.
        if (value == null || value.item_id != 12093)
        {
            return;
        }
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        // The three sections run independently, each with its own open-condition key and
        // item-count threshold (10, 8 and 580), so one item change can raise Hero, Equip and Bag
        // together.
        if (open != null && global.User.level >= open.open_point && value.num >= 10)
        {
            List<DaoHengHeroValue> heroes = global.DaohengHeroes;
            for (int k = 0; k < heroes.Count; k++)
            {
                // A hero counts when is_have is 1 and activate is anything other than 1.
                if (heroes[k].is_have == 1 && heroes[k].activate != 1)
                {
                    CityModel model = ModelManager.GetModel<CityModel>();
                    model.UpdateFlag("Hero", true);
                    break;
                }
            }
        }
        // open is reused for the next lookup, and the earlier section's result does not affect
        // this one.
        open = XmlModel.Get<XmlOpenConditions>("EquipCollect");
        if (open != null && global.User.level >= open.open_point && value.num >= 8)
        {
            List<CollectInfoVO> equips = global.EquipCollect;
            for (int k = 0; k < equips.Count; k++)
            {
                // Here a collection entry counts when activate equals 1, which is the opposite
                // comparison from the hero list above.
                if (equips[k].activate == 1)
                {
                    CityModel model = ModelManager.GetModel<CityModel>();
                    model.UpdateFlag("Equip", true);
                    break;
                }
            }
        }
        open = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
        if (open != null && global.User.level >= open.open_point && value.num >= 580)
        {
            List<CollectInfoVO> treasures = global.TreasuresCollect;
            for (int k = 0; k < treasures.Count; k++)
            {
                if (treasures[k].activate == 1)
                {
                    CityModel model = ModelManager.GetModel<CityModel>();
                    model.UpdateFlag("Bag", true);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 判断是否有某类型提示
    /// </summary>
    /// <param name="name">Hero/Equip/Tactics/Bag：武将装备抽卡铁匠界面</param>
    public static bool HasFlag(string name)
    {
        CityModel model = ModelManager.GetModel<CityModel>();
        return model.GetFlag(name);
    }
    /// <summary>
    /// 移除提示
    /// </summary>
    /// <param name="name"></param>
    public static void RemoveFlag(string name)
    {
        CityModel model = ModelManager.GetModel<CityModel>();
        // Writes false through the same UpdateFlag call that the Check methods use with true, so a
        // flag stays set until this is called.
        model.UpdateFlag(name, false);
    }
}
