/*
 * Derives a formation's attribute totals and its experience arithmetic from config tables.
 * CalculateAttribute sums three sources into one map keyed by attribute type: stats on suit
 * stones, set bonuses unlocked by stone count, and formation bonuses unlocked by the formation's
 * level. It then folds the modifier keys into their base keys and removes them.
 * CalculateExperience and CalculateLevelIncrease both read the per-level cost array from
 * XmlHeroLevelUp through the formation's levelup_exp, treating value.exp as progress inside the
 * current level.
 */
using System.Collections.Generic;
using System;

public class TacticsHelper
{
    private static void AddAttribute(Dictionary<int, float> result, int type, float value)
    {
        // Adds to an existing entry or creates a new one, so repeated types accumulate; adding 5
        // and then 3 for type 6 leaves 8.
        if (result.ContainsKey(type))
        {
            result[type] += value;
        }
        else
        {
            result.Add(type, value);
        }
    }

    public static Dictionary<int, float> CalculateAttribute(TacticsValue tactics)
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        XmlModel xml = ModelManager.GetModel<XmlModel>();
        //计算石头产生的属性
        List<StoneValue> stones = global.GetStoneAllSuit();
        // Stones come from GetStoneAllSuit whatever tactics is passed in, and each stone attribute
        // contributes value divided by cu.
        for (int j = 0; j < stones.Count; j++)
        {
            TacticsAttributeValue[] stoneAttributes = stones[j].wash_add;
            for (int k = 0; k < stoneAttributes.Length; k++)
            {
                float v = stoneAttributes[k].value / stoneAttributes[k].cu;
                AddAttribute(result, stoneAttributes[k].type, v);
            }
        }
        //计算石头特效
        Dictionary<string, object> effects = xml.GetXml(typeof(XmlFushiSet).Name);
        // Each set config key is parsed as a suit id, and suit holds need,type,value entries
        // separated by |; an entry applies when at least need stones of that suit are held. With
        // suit "2,6,50|4,7,80" and three stones, only 50 is added to type 6.
        foreach (KeyValuePair<string, object> pair in effects)
        {
            XmlFushiSet effect = pair.Value as XmlFushiSet;
            List<StoneValue> suits = global.GetStoneBySuit(int.Parse(pair.Key));
            string[] suitInfos = effect.suit.Split('|');
            for (int j = 0; j < suitInfos.Length; j++)
            {
                string[] suitInfo = suitInfos[j].Split(',');
                if (suitInfo.Length < 3)
                {
                    continue;
                }
                int need = int.Parse(suitInfo[0]);
                if (need <= suits.Count)
                {
                    int type = int.Parse(suitInfo[1]);
                    int propValue = int.Parse(suitInfo[2]);
                    AddAttribute(result, type, propValue);
                }
            }
        }
        //计算等级带来的获取，当前只有一种获取方式
        XmlFormation conf = xml.GetXmlItem<XmlFormation>(tactics.fid);
        // formation_att lists level:addId pairs separated by commas, and every pair whose level is
        // at or below tactics.level applies, so bonuses from lower levels stack.
        string[] fAttrs = conf.formation_att.Split(',');
        for (int j = 0; j < fAttrs.Length; j++)
        {
            string[] kvs = fAttrs[j].Split(':');
            if (kvs.Length < 2)
            {
                continue;
            }
            int lvl = int.Parse(kvs[0]);
            if (tactics.level < lvl)
            {
                continue;
            }
            XmlFormationAdd item = XmlModel.Get<XmlFormationAdd>(kvs[1]);
            if (item == null)
            {
                continue;
            }
            string[] pros = item.effect_add.Split('|');
            for (int k = 0; k < pros.Length; k++)
            {
                kvs = pros[k].Split(',');
                if (kvs.Length < 2)
                {
                    continue;
                }
                int atype = int.Parse(kvs[0]);
                // Bonus values in effect_add are divided by 100, so a stored 1500 adds 15.
                float proValue = float.Parse(kvs[1]) / 100;
                AddAttribute(result, atype, proValue);
            }
        }
        //情况2：带加成的类型（攻击加成、血量加成），基础值只有一个（攻基础、血基础）
        //情况3：有人同时加成同一个值，攻击+防御，血量
        if (result.ContainsKey(11))//气血加成
        {
            // Type 11 scales type 1 by (1 + value/100) and is then removed even when type 1 is
            // absent; a value of 20 turns 1000 into 1200.
            if (result.ContainsKey(1))
            {
                result[1] = result[1] * (1 + result[11] / 100);
            }
            result.Remove(11);
        }
        if (result.ContainsKey(12))//洪荒加成
        {
            if (result.ContainsKey(2))
            {
                result[2] = result[2] * (1 + result[12] / 100);
            }
            result.Remove(12);
        }
        // Type 5 is added to both 6 and 7 before the scaling steps below, so it is scaled along
        // with them.
        if (result.ContainsKey(5))//完美加成
        {
            if (result.ContainsKey(6))
            {
                result[6] += result[5];
            }
            else
            {
                result[6] = result[5];
            }
            if (result.ContainsKey(7))
            {
                result[7] += result[5];
            }
            else
            {
                result[7] = result[5];
            }
            result.Remove(5);
        }
        // Type 15 must fold into 16 and 17 before those are applied: with 6=1000, 16=10 and 15=5,
        // type 16 becomes 15 and type 6 ends at 1150.
        if (result.ContainsKey(15))//命中加成
        {
            if (result.ContainsKey(16))
            {
                result[16] += result[15];
            }
            else
            {
                result[16] = result[15];
            }
            if (result.ContainsKey(17))
            {
                result[17] += result[15];
            }
            else
            {
                result[17] = result[15];
            }
            result.Remove(15);
        }
        if (result.ContainsKey(16))//攻击加成
        {
            if (result.ContainsKey(6))
            {
                result[6] = result[6] * (1 + result[16] / 100);
            }
            result.Remove(16);
        }
        if (result.ContainsKey(17))//防御加成
        {
            if (result.ContainsKey(7))
            {
                result[7] = result[7] * (1 + result[17] / 100);
            }
            result.Remove(17);
        }
        // Only keys other than 5, 11, 12, 15, 16 and 17 can remain in the returned map.
        return result;
    }

    public static int CalculateExperience(TacticsValue value)
    {
        int exp = value.exp;
        XmlFormation conf = XmlModel.Get<XmlFormation>(value.fid);
        // A formation without a levelup_exp table reports only its current exp.
        if (conf.levelup_exp == 0)
        {
            return exp;
        }
        XmlHeroLevelUp lvlUp = XmlModel.Get<XmlHeroLevelUp>(conf.levelup_exp);
        // Adds the cost of every level already passed: at level 3 the total is exp + lv[0] +
        // lv[1], and level 1 adds nothing.
        for (int k = 2; k <= value.level; k++)
        {
            exp += lvlUp.lv[k - 2];
        }
        return exp;
    }

    public static int CalculateLevelIncrease(TacticsValue value, int exp)
    {
        XmlFormation conf = XmlModel.Get<XmlFormation>(value.fid);
        XmlHeroLevelUp lvlUp = XmlModel.Get<XmlHeroLevelUp>(conf.levelup_exp);
        int totalValue = value.exp + exp;
        // lv[level - 1] is the cost of leaving the current level, and each threshold passed adds
        // the next level's cost to a running total. At level 2 with exp 30, a gain of 200,
        // lv[1]=100 and lv[2]=150, the total of 230 clears 100 but not 250, so the result is 1.
        int lvlCost = lvlUp.lv[value.level - 1];
        int raise = 0;
        while (totalValue >= lvlCost)
        {
            ++raise;
            lvlCost += lvlUp.lv[value.level + raise - 1];
        }
        return raise;
    }
}
