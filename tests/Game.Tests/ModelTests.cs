/*
 * Checks Model's observer bookkeeping: removals made while a notification is running, including
 * removal through a freshly built delegate, and observers added to run only once.
 */
using Xunit;

public class ModelTests
{
    private readonly Model mModel = new Model();
    private readonly List<string> mCalls = new List<string>();

    /// <summary>
    /// Removes itself through a new delegate; C# delegates compare equal when target and method
    /// match, so the removal still finds the registered entry.
    /// </summary>
    private void OnFirst(object data)
    {
        mCalls.Add("first");
        // As DungeonModel.OnBattleFinish does: removed with a new delegate over the same method.
        mModel.RemoveObserver("BattleFinish", new NotificationObserver(OnFirst));
        mModel.RemoveObserver("BattleFinish", OnSecond);
    }

    private void OnSecond(object data)
    {
        mCalls.Add("second");
    }

    [Fact]
    public void ObserversRemovedDuringANotifyAreNotCalledAgain()
    {
        mModel.AddObserver("BattleFinish", OnFirst);
        mModel.AddObserver("BattleFinish", OnSecond);

        mModel.NotifyAnObserver("BattleFinish", null);
        mModel.NotifyAnObserver("BattleFinish", null);

        // OnSecond was registered before the first notify but never runs, so a removal made
        // mid-notify takes effect within that same notify.
        Assert.Equal(new[] { "first" }, mCalls);
    }

    [Fact]
    public void AOnceObserverIsCalledOnce()
    {
        // A once observer is dropped after its first call.
        mModel.AddOnceObserver("ContinueGame", OnSecond);

        mModel.NotifyAnObserver("ContinueGame");
        mModel.NotifyAnObserver("ContinueGame");

        Assert.Equal(new[] { "second" }, mCalls);
    }
}
