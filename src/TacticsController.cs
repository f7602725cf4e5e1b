/*
 * Switches the tactics screen between its Check, Machine and Stone panels with menu toggles, and
 * opens a Sell panel from the stone tab. Start looks up the panels and toggles, binds their
 * handlers and fetches the shared TacticsModel. Each toggle handler acts only when its toggle
 * turns on, showing its own panel and hiding the others, and only the Stone tab shows the sell
 * button. Destroying the screen clears the model and its navigation flag.
 */
using UnityEngine;

public class TacticsController: UIScriptBehaviour
{
    private GameObject mCheck;

    private GameObject mMachine;

    private GameObject mStone;

    private GameObject mSell;

    private GameObject mMenu;

    private UIToggle mTabCheck;

    private UIToggle mTabMachine;

    private UIToggle mTabStone;

    private UIButton mBtnSell;

    private TacticsModel mModel;

    protected override void Start()
    {
        mCheck = UnityHelper.GetObject(transform, "Check");
        mMachine = UnityHelper.GetObject(transform, "Machine");
        mStone = UnityHelper.GetObject(transform, "Stone");
        mSell = UnityHelper.GetObject(transform, "Sell");
        mMenu = UnityHelper.GetObject(transform, "Menu");
        mTabCheck = UnityHelper.Get<UIToggle>(mMenu, "TabCheck");
        mTabMachine = UnityHelper.Get<UIToggle>(mMenu, "TabMachine");
        mTabStone = UnityHelper.Get<UIToggle>(mMenu, "TabStone");
        mBtnSell = UnityHelper.GetButton(mMenu, "BtnSell");

        EventDelegate.Add(mTabCheck.onChange, OnChangeCheck);
        EventDelegate.Add(mTabMachine.onChange, OnChangeMachine);
        EventDelegate.Add(mTabStone.onChange, OnChangeStone);
        EventDelegate.Add(mBtnSell.onClick, OnClickSell);

        mModel = ModelManager.GetModel<TacticsModel>();
        base.Start();
    }

    /// <summary>
    /// onChange also fires when a toggle turns off, so the value check ignores the deselect half of
    /// a tab switch.
    /// </summary>
    private void OnChangeCheck()
    {
        if (mTabCheck.value)
        {
            mCheck.SetActive(true);
            mMachine.SetActive(false);
            mStone.SetActive(false);
            mBtnSell.gameObject.SetActive(false);
        }
    }

    private void OnChangeMachine()
    {
        if (mTabMachine.value)
        {
            mCheck.SetActive(false);
            mMachine.SetActive(true);
            mStone.SetActive(false);
            mBtnSell.gameObject.SetActive(false);
        }
    }

    private void OnChangeStone()
    {
        if (mTabStone.value)
        {
            mCheck.SetActive(false);
            mMachine.SetActive(false);
            mStone.SetActive(true);
            mBtnSell.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The sell view replaces both the menu and the stone panel; nothing in this class shows them
    /// again.
    /// </summary>
    private void OnClickSell()
    {
        mMenu.SetActive(false);
        mStone.SetActive(false);
        mSell.SetActive(true);
    }

    private void OnDestroy()
    {
        // The model is cleared only if Start ran and fetched it, and the navigation flag is
        // removed only when it is set.
        if (mModel != null)
        {
            if (NavigationHelper.HasFlag("Tactics"))
            {
                NavigationHelper.RemoveFlag("Tactics");
            }
            mModel.Clear();
            mModel = null;
        }
    }
}
