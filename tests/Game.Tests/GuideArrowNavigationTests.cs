using UnityEngine;
using Xunit;

public class GuideArrowNavigationTests : IDisposable
{
    public GuideArrowNavigationTests()
    {
        Player.Reset();
        ModelManager.Clear();
    }

    public void Dispose()
    {
        Player.Reset();
        ModelManager.Clear();
    }

    [Fact]
    public void TheGuideArrowPointsAtItsTargetBouncesBackAndHides()
    {
        GameObject go = UnityEngine.Object.Instantiate(AssetManager.LoadAtControls("GuideArrow")) as GameObject;
        GuideArrow arrow = go.GetComponent<GuideArrow>();
        Player.Frames(1);
        Transform sprite = go.transform.Find("Sprite");

        arrow.Show(Vector3.zero, new Vector3(100f, 100f, 0f));
        Player.Frames(1);
        Assert.Equal(45f, sprite.localEulerAngles.z, 3);
        TweenPosition tween = go.GetComponent<TweenPosition>();
        Assert.Equal(UITweener.Style.PingPong, tween.style);
        Assert.Equal(0.5f, tween.duration);
        Assert.Equal((float)(-50 / Math.Sqrt(2)), tween.to.x, 3);
        Assert.Equal((float)(-50 / Math.Sqrt(2)), tween.to.y, 3);

        arrow.Show(Vector3.zero, new Vector3(-3f, -3f, 0f));
        Player.Frames(1);
        Assert.Equal(225f, sprite.localEulerAngles.z, 3);
        arrow.Show(Vector3.zero, new Vector3(-5f, 0f, 0f));
        Player.Frames(1);
        Assert.Equal(180f, sprite.localEulerAngles.z, 3);

        // From a rect: the start lies distance back along the direction from its corner.
        arrow.Show(new Rect(100f, 50f, 20f, 20f), new Vector3(2f, 0f, 0f), 100f);
        Player.Frames(1);
        Assert.Equal(0f, sprite.localEulerAngles.z, 3);
        Assert.Equal(-50f, go.GetComponent<TweenPosition>().to.x, 3);
        Assert.Equal(50f, go.GetComponent<TweenPosition>().to.y, 3);

        arrow.Hide();
        Player.Frames(1);
        Assert.False(go.activeSelf);
        arrow.Show(Vector3.zero, new Vector3(0f, -1f, 0f));
        Player.Frames(1);
        Assert.True(go.activeSelf);
        Assert.Equal(270f, sprite.localEulerAngles.z, 3);
    }

    [Fact]
    public void TheChecksRaiseTheCityFlagsOfTheirRules()
    {
        XmlModel.Parse("XmlHero", "<XmlHero><item id=\"101\" quality=\"3\"/><item id=\"102\" quality=\"4\"/></XmlHero>");
        XmlModel.Parse("XmlHerosDebris", "<XmlHerosDebris><item id=\"501\" compose_num=\"30\"/></XmlHerosDebris>");
        XmlModel.Parse("XmlItemArm", "<XmlItemArm><item id=\"301\" quality=\"3\"/></XmlItemArm>");
        XmlModel.Parse("XmlItemFragment", "<XmlItemFragment><item id=\"601\" need_part=\"10\"/></XmlItemFragment>");
        XmlModel.Parse("XmlItemDirect", "<XmlItemDirect><item id=\"201\" minor_type=\"5\"/><item id=\"202\" minor_type=\"2\"/></XmlItemDirect>");
        XmlModel.Parse("XmlItemTreasure", "<XmlItemTreasure><item id=\"401\" quality=\"4\"/></XmlItemTreasure>");
        XmlModel.Parse("XmlFormationFragment", "<XmlFormationFragment><item id=\"701\" formation_id=\"7\"/></XmlFormationFragment>");
        XmlModel.Parse("XmlFormation", "<XmlFormation><item id=\"7\" fragment_nums=\"20\"/></XmlFormation>");
        XmlModel.Parse("XmlOpenConditions", "<XmlOpenConditions><item id=\"Tactics\" open_point=\"10\"/><item id=\"HeroCollect\" open_point=\"5\"/>" +
            "<item id=\"EquipCollect\" open_point=\"5\"/><item id=\"TreasureCollect\" open_point=\"30\"/></XmlOpenConditions>");
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        global.InitUser(new ASObject { { "id", 1 }, { "level", 12 } });

        // Hero: an orange hero, or enough debris to compose.
        NavigationHelper.CheckHero(new HeroValue { hero_id = 101 });
        NavigationHelper.CheckHeroDebris(new List<HeroDebrisValue> { new HeroDebrisValue { id = 501, num = 29 } });
        Assert.False(NavigationHelper.HasFlag("Hero"));
        NavigationHelper.CheckHeroDebris(new HeroDebrisValue { id = 501, num = 30 });
        Assert.True(NavigationHelper.HasFlag("Hero"));
        NavigationHelper.RemoveFlag("Hero");
        NavigationHelper.CheckHero(new HeroValue { hero_id = 102 });
        Assert.True(NavigationHelper.HasFlag("Hero"));

        // Equipment: quality above 3, or enough fragments.
        NavigationHelper.CheckEquip(new EquipValue { item_id = 301 });
        Assert.False(NavigationHelper.HasFlag("Equip"));
        NavigationHelper.CheckEquipFragment(new List<EquipFragmentValue> { new EquipFragmentValue { item_id = 601, num = 10 } });
        Assert.True(NavigationHelper.HasFlag("Equip"));

        // Bag: a consumable of minor type below 4, or an orange treasure.
        NavigationHelper.CheckDirect(new DirectValue { item_id = 201 });
        Assert.False(NavigationHelper.HasFlag("Bag"));
        NavigationHelper.CheckDirect(new DirectValue { item_id = 202 });
        Assert.True(NavigationHelper.HasFlag("Bag"));
        NavigationHelper.RemoveFlag("Bag");
        NavigationHelper.CheckTreasure(new TreasureValue { item_id = 401 });
        Assert.True(NavigationHelper.HasFlag("Bag"));

        // Tactics: open at level 10, formation owned and not composed, enough fragments.
        TacticsFragmentValue fragments = new TacticsFragmentValue { item_id = 701, num = 20 };
        NavigationHelper.CheckTactics(fragments);
        Assert.False(NavigationHelper.HasFlag("Tactics"));
        global.Tactics.Add(new TacticsValue { fid = 7, combine = 0 });
        global.User.level = 9;
        NavigationHelper.CheckTactics(new List<TacticsFragmentValue> { fragments });
        Assert.False(NavigationHelper.HasFlag("Tactics"));
        global.User.level = 12;
        NavigationHelper.CheckTactics(new List<TacticsFragmentValue> { fragments });
        Assert.True(NavigationHelper.HasFlag("Tactics"));

        // Collection: item 12093 only, 10 for heroes, 8 for equipment, 580 for treasures (level 30).
        NavigationHelper.RemoveFlag("Hero");
        NavigationHelper.RemoveFlag("Equip");
        NavigationHelper.RemoveFlag("Bag");
        global.DaohengHeroes.Add(new DaoHengHeroValue { is_have = 1, activate = 0 });
        global.EquipCollect.Add(new CollectInfoVO { activate = 1 });
        global.TreasuresCollect.Add(new CollectInfoVO { activate = 1 });
        NavigationHelper.CheckCollect(new DirectValue { item_id = 12092, num = 999 });
        NavigationHelper.CheckCollect(new DirectValue { item_id = 12093, num = 7 });
        Assert.False(NavigationHelper.HasFlag("Hero") || NavigationHelper.HasFlag("Equip"));
        NavigationHelper.CheckCollect(new DirectValue { item_id = 12093, num = 9 });
        Assert.False(NavigationHelper.HasFlag("Hero"));
        Assert.True(NavigationHelper.HasFlag("Equip"));
        NavigationHelper.CheckCollect(new DirectValue { item_id = 12093, num = 600 });
        Assert.True(NavigationHelper.HasFlag("Hero"));
        Assert.False(NavigationHelper.HasFlag("Bag"));
    }
}
