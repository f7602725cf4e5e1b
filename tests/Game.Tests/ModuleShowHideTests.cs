/*
 * Checks ModuleManager's module lifecycle using XTestController, whose static counter records
 * every Start across instances. Show creates the module and runs Start once. Hide with false only
 * deactivates it, so a later Show reactivates it without a new Start. Showing another module
 * destroys it, so the next Show starts it again, and Hide with true destroys it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The root controller of the test module "XTest" (placeholder Modules/XTest/XTestModule).
/// </summary>
public class XTestController : Controller
{
    /// <summary>
    /// Static so the count survives the module's destruction; the test resets it to 0 first.
    /// </summary>
    public static int Starts;
    public GameObject Panel;

    protected override void Start()
    {
        Starts++;
        // The loaded object's name is checked in the test.
        Panel = Load("XTestPanel");
        base.Start();
    }
}

public class ModuleShowHideTests
{
    [Fact]
    public void ShownModuleStartsAndHideDeactivatesOrDestroysIt()
    {
        Player.Reset();
        XTestController.Starts = 0;

        ModuleManager.Show("XTest");
        Player.Frames(1);
        GameObject module = Player.Find("Modules/XTest");
        Assert.NotNull(module);
        Assert.Equal(1, XTestController.Starts);
        XTestController controller = module.GetComponents<XTestController>()[0];
        Assert.Equal("XTestPanel", controller.Panel.name);

        ModuleManager.Hide(module, false);
        Player.Frames(1);
        Assert.False(module.activeSelf);
        ModuleManager.Show("XTest", null, false);
        Player.Frames(1);
        Assert.True(module.activeSelf);
        Assert.Equal(1, XTestController.Starts);

        // Opening another module closes this one: it is destroyed and opens anew.
        ModuleManager.Show("Other");
        Player.Frames(1);
        // Unity's overloaded == reports a destroyed object as null, so the check uses == rather
        // than Assert.Null.
        Assert.True(module == null);
        Assert.NotNull(Player.Find("Modules/Other"));
        ModuleManager.Show("XTest", null, false);
        Player.Frames(1);
        Assert.Equal(2, XTestController.Starts);

        ModuleManager.Hide(Player.Find("Modules/XTest"), true);
        Player.Frames(1);
        Assert.Null(Player.Find("Modules/XTest"));
        Assert.NotNull(Player.Find("Modules/Other"));
    }
}
