using UnityEngine;
using Xunit;

public class TacticsHelperTests : IDisposable
{
    public TacticsHelperTests()
    {
        Player.Reset();
        ModelManager.Clear();
        XmlModel.Parse("XmlFormation", "<XmlFormation><item id=\"1\" formation_att=\"1:101,5:102,5:103,6:104\" levelup_exp=\"1\"/><item id=\"2\" formation_att=\"\" levelup_exp=\"0\"/></XmlFormation>");
        XmlModel.Parse("XmlFormationAdd", "<XmlFormationAdd>" +
            "<item id=\"101\" effect_add=\"1,1000\"/><item id=\"102\" effect_add=\"6,500\"/>" +
            "<item id=\"103\" effect_add=\"11,1000|5,300|16,2000\"/><item id=\"104\" effect_add=\"1,99900\"/>" +
            "</XmlFormationAdd>");
        XmlModel.Parse("XmlFushiSet", "<XmlFushiSet><item id=\"11\" suit=\"2,1,50|4,1,100\"/><item id=\"21\" suit=\"1,7,30\"/></XmlFushiSet>");
        XmlModel.Parse("XmlHeroLevelUp", "<XmlHeroLevelUp><item id=\"1\" lv1=\"100\" lv2=\"200\" lv3=\"300\" lv4=\"400\"/></XmlHeroLevelUp>");
    }

    public void Dispose()
    {
        ModelManager.Clear();
        SocketManager.GetInstance().Stop();
        Player.Reset();
    }

    private static StoneValue Stone(int etid, int suit, int type, float value)
    {
        StoneValue stone = new StoneValue();
        stone.etid = etid;
        stone.num = 1;
        stone.suit = suit;
        TacticsAttributeValue attribute = new TacticsAttributeValue();
        attribute.type = type;
        attribute.value = value;
        attribute.cu = 10;
        stone.wash_add = new[] { attribute };
        return stone;
    }

    private static TacticsValue Tactics(int fid, int level, int exp)
    {
        TacticsValue tactics = new TacticsValue();
        tactics.fid = fid;
        tactics.level = level;
        tactics.exp = exp;
        return tactics;
    }

    [Fact]
    public void AttributeAndExperienceSums()
    {
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        for (int etid = 1; etid <= 4; etid++)
        {
            global.Stones.Add(Stone(etid, 11, 1, 100));
        }
        global.Stones.Add(Stone(5, 0, 6, 500));

        // 1: 4 stones of 100/10, tiers 2 and 4 of suit 11 (50 + 100), level bonus 101 (1000/100): 200, then +10%.
        // 6: level bonus 102 (5) and 5 (3, also to 7), then +20% (16). The free stone, suit 21 (needs one stone)
        // and bonus 104 (level 6) add nothing; the folded types are gone.
        Dictionary<int, float> sums = TacticsHelper.CalculateAttribute(Tactics(1, 5, 0));
        Assert.Equal(new[] { 1, 6, 7 }, sums.Keys.OrderBy(type => type));
        Assert.Equal(220f, sums[1], 3);
        Assert.Equal(9.6f, sums[6], 3);
        Assert.Equal(3f, sums[7], 3);

        // All the experience ever gained: exp plus lv1 .. lv(level-1); a formation without levels keeps exp.
        Assert.Equal(340, TacticsHelper.CalculateExperience(Tactics(1, 3, 40)));
        Assert.Equal(70, TacticsHelper.CalculateExperience(Tactics(2, 4, 70)));

        // Levels passed by a gain: 30 + 250 passes 100 but not 300; 0 + 500 at level 2 passes 200 and 500.
        Assert.Equal(1, TacticsHelper.CalculateLevelIncrease(Tactics(1, 1, 30), 250));
        Assert.Equal(2, TacticsHelper.CalculateLevelIncrease(Tactics(1, 2, 0), 500));
    }
}
