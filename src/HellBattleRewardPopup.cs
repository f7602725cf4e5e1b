using System.Collections.Generic;

/// <summary>
/// The rewards of a finished hell-battle run under a title ("本次闯关总结"); onClose (an
/// EventDelegate.Callback or null) runs when it closes.
/// </summary>
public class HellBattleRewardPopup
{
    public static void Show(List<ResourceValue> rewards, object onClose, string title)
    {
        RewardPopup.Show(rewards, onClose as EventDelegate.Callback, title);
    }
}
