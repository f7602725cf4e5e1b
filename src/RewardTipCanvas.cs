using System.Collections;
using UnityEngine;

/// <summary>
/// The temple's reward tips (ArmyYasukuniWin.rewardTipCanvas): one row per temple level of the
/// XmlBpTemple table with the goods a worship at that level gives. The close button hides it.
/// </summary>
public class RewardTipCanvas : MonoBehaviour
{
    private UIListContent mList;
    private UIButton mCloseBtn;

    void Start()
    {
        mList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyRewardTipsItemRenderer", "ArmyGroup");
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        EventDelegate.Add(mCloseBtn.onClick, OnClose);

        ListCollection tips = new ListCollection();
        foreach (XmlBpTemple temple in XmlModel.GetAll<XmlBpTemple>())
        {
            ASObject tip = new ASObject();
            tip["lv"] = temple.id;
            tip["rewardList"] = GetRewardList(temple.reward);
            tips.Add(tip);
        }
        mList.DataProvider = tips;
    }

    /// <summary>
    /// The goods of "bid,id,num|bid,id,num" as the goods renderers show them; none for an empty text.
    /// </summary>
    private ArrayList GetRewardList(string rewardStr)
    {
        ArrayList list = new ArrayList();
        if (string.IsNullOrEmpty(rewardStr))
        {
            return list;
        }
        foreach (string item in rewardStr.Split('|'))
        {
            string[] parts = item.Split(',');
            ResourceValue resource = new ResourceValue();
            resource.bid = int.Parse(parts[0]);
            resource.id = int.Parse(parts[1]);
            resource.num = int.Parse(parts[2]);
            list.Add(resource.ToValueByBID());
        }
        return list;
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
