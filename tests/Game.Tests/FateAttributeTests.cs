using UnityEngine;
using Xunit;

/// <summary>
/// J18: the fate attribute display (FateAttributeController) shows the lineup's fate attributes
/// (GlobalModel.FateAttribute, from the playerVO), whole numbers with a plus sign.
/// </summary>
public class FateAttributeTests
{
    [Fact]
    public void TheFateAttributesShowAsWholeNumbersWithAPlus()
    {
        Player.Reset();
        ModelManager.Clear();
        ModelManager.GetModel<GlobalModel>().InitUser(new ASObject
        {
            { "hero_id", 101 },
            { "fateAttribute", new ASObject { { "hp", 1200.7 }, { "damage", 300 }, { "phyDefend", -5 }, { "magDefend", 80.2 } } },
        });
        FateAttributeController fate = new GameObject("Fate").AddComponent<FateAttributeController>();

        fate.UpdateAttribute();

        Assert.Equal("攻击: [00FF00]+300[-]", fate.attack.text);
        Assert.Equal("生命: [00FF00]+1200[-]", fate.life.text);
        Assert.Equal("物防: [00FF00]+-5[-]", fate.physicsDef.text);
        Assert.Equal("法防: [00FF00]+80[-]", fate.magicDef.text);
        ModelManager.Clear();
        Player.Reset();
    }
}
