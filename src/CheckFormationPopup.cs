/*
 * Show makes the popup from the controls prefab, adds it through PopupManager, wires the close
 * button, subscribes to the model and only then sends the lookup, so the observer is in place
 * before the request goes out. OnCheckFormation sets the title and turns the comma-separated hero
 * ids into hero ResourceValues for the list. OnDestroy unsubscribes.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows another player's lineup: their name and level over the icons of their heroes. It opens at
/// once and fills when the server answers.
/// </summary>
public class CheckFormationPopup : MonoBehaviour
{
    private CheckFormationModel mModel;

    public static void Show(int userId)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("CheckFormationPopup")) as GameObject;
        go.name = "CheckFormationPopup";
        PopupManager.AddPopup(go, true, true);
        CheckFormationPopup popup = go.GetComponent<CheckFormationPopup>();
        EventDelegate.Add(UnityHelper.GetButton(go, "CloseButton").onClick, popup.OnClose);
        popup.mModel = ModelManager.GetModel<CheckFormationModel>();
        popup.mModel.AddObserver(CheckFormationModel.CHECK_FORMATION_SUCC, popup.OnCheckFormation);
        popup.mModel.DoCheckFormation(userId);
    }

    private void OnDestroy()
    {
        // mModel is set only by Show, so a popup made any other way has no model to leave.
        if (mModel != null)
        {
            mModel.RemoveObserver(CheckFormationModel.CHECK_FORMATION_SUCC, OnCheckFormation);
        }
    }

    private void OnCheckFormation(object data)
    {
        ASObject info = (ASObject)data;
        UnityHelper.GetLabel(this, "Title").text = info["nickname"] + "  Lv." + info["level"];
        ArrayList heroes = new ArrayList();
        foreach (string id in ((string)info["hero"]).Split(','))
        {
            // Empty pieces are skipped, e.g. "3,7," splits into "3", "7" and "", which makes two
            // icons, and an empty hero string makes none.
            if (id != string.Empty)
            {
                ResourceValue resource = new ResourceValue();
                resource.id = int.Parse(id);
                resource.ctype = "hero";
                heroes.Add(resource.ToValue());
            }
        }
        UIListContent list = UnityHelper.Get<UIListContent>(this, "ScrollView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        list.DataProvider = new ListCollection(heroes);
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
