/*
 * Lists team battle reports in a scroll layout. A row's CheckReport event passes its battle key to
 * BattleModel to replay that battle, and Close destroys the panel.
 */
using UnityEngine;

public class UIBattleTeamReport : UIScriptBehaviour
{
    UIListLayout mLayout;

    #region override methods

    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("BattleTeamReportRender", "BattleTeam");
        mLayout.EventHandler = new TypeEventHandler(onCheckReport);

        UIButton closeBtn = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(closeBtn.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        // Data that isn't a ListCollection binds null.
        mLayout.DataProvider = mData as ListCollection;
    }

    #endregion

    void onCheckReport(string type, object args)
    {
        if (type == "CheckReport")
        {
            BattleModel model = ModelManager.GetModel<BattleModel>();
            model.StartReportBattle(args as string);
        }
    }

    void OnClickClose()
    {
        Destroy(gameObject);
    }
}
