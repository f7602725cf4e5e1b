using UnityEngine;

/// <summary>
/// The root of the "Main" module, the city. The game's city screen is missing, so this holds one
/// button for each module that the game opens by name (the button's object is named after the
/// module) and the player's name.
/// </summary>
public class MainController : Controller
{
    private static readonly string[] MODULES = { "Activity", "Arena", "ArmyGroup", "BecomeStrong", "DragonSmelt", "Dress", "Dungeon", "Hero", "Mail", "MoreActivity", "PreAnnouncement", "SecretStore", "ServiceGift", "SnatchTreasure", "Tactics", "Training" };

    private UILabel mNameLabel;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        foreach (string module in MODULES)
        {
            UIButton button = UnityHelper.GetButton(transform, module);
            EventDelegate.Add(button.onClick, OnShowModule);
        }
        mNameLabel = UnityHelper.GetLabel(transform, "Name");
        OnUpdateUser(null);
    }

    protected override void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }
        base.OnDestroy();
    }

    private void OnShowModule()
    {
        ModuleManager.Show(UIButton.current.name);
    }

    private void OnUpdateUser(object data)
    {
        mNameLabel.text = mGlobalModel.User.nickname;
    }
}
