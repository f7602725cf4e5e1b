/*
 * Checks ActionResult.Check. A reply with result 0 gives false: its msg shows as an Alert when the
 * second argument is true, as a label with Type.LABEL, and not at all when that argument is left
 * out or false. A reply with result 1 gives true and shows nothing.
 */
using UnityEngine;
using Xunit;

public class ActionResultTests : IDisposable
{
    public ActionResultTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static ASObject Failed(string msg)
    {
        return new ASObject { { "result", 0 }, { "status", 0 }, { "msg", msg } };
    }

    [Fact]
    public void AFailedResultShowsItsMessageAsTheFormAsksAndIsFalse()
    {
        Assert.False(ActionResult.Check(Failed("体力不足"), true));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Alert>());
        Assert.Contains("体力不足", Player.Show());

        // Reset between cases so each check sees only what the last call showed.
        Player.Reset();
        Assert.False(ActionResult.Check(Failed("元宝不足"), ActionResult.Type.LABEL));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Alert>());
        Assert.Contains("元宝不足", Player.Show());

        Player.Reset();
        Assert.False(ActionResult.Check(Failed("冷却中")));
        Assert.False(ActionResult.Check(Failed("冷却中"), false));
        Assert.DoesNotContain("冷却中", Player.Show());
    }

    [Fact]
    public void ASuccessfulResultIsTrueAndShowsNothing()
    {
        ASObject reply = new ASObject { { "result", 1 }, { "msg", "领取成功" } };

        Assert.True(ActionResult.Check(reply, true));
        // Check also takes a reply that has already been converted to an ActionResult.
        Assert.True(ActionResult.Check(ObjectHelper.Get<ActionResult>(reply), false, true));
        Assert.DoesNotContain("领取成功", Player.Show());
    }
}
