using UnityEngine;

/// <summary>
/// The player's bar shown at the top of some screens: level, gold, silver and endurance, kept up to
/// date with the user.
/// </summary>
public class SubUserInfoController : MonoBehaviour
{
    private GlobalModel mModel;

    /// <summary>
    /// Places the bar under parent at (x, y).
    /// </summary>
    public static void Show(Transform parent, int x, int y)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("SubUserInfo")) as GameObject;
        go.name = "SubUserInfo";
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.GetComponent<SubUserInfoController>().Refresh(null);
    }

    private void Awake()
    {
        mModel = ModelManager.GetModel<GlobalModel>();
        mModel.AddObserver("UpdateUserAfter", Refresh);
    }

    private void OnDestroy()
    {
        mModel.RemoveObserver("UpdateUserAfter", Refresh);
    }

    private void Refresh(object data)
    {
        UserValue user = mModel.User;
        UnityHelper.GetLabel(this, "Level").text = "Lv." + user.level;
        UnityHelper.GetLabel(this, "Gold").text = user.gold.ToString();
        UnityHelper.GetLabel(this, "Silver").text = user.silver.ToString();
        UnityHelper.GetLabel(this, "Endurance").text = user.endurace + "/" + user.endu_max;
    }
}
