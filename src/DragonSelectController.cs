using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The smelt picker: lists the items of one category that can be smelted, by the rules of the smelt
/// screen's tabs, and lets the player choose up to five, starting from the current choice. A row click
/// adds or removes its item; OK closes the picker and hands (mode, category, chosen items) to the
/// handler; Close hands nothing.
/// </summary>
public class DragonSelectController : MonoBehaviour
{
    private const int MAX_COUNT = 5;

    private int mMajorType;
    private DragonSelectHandler mHandler;
    private string mMode;
    private ArrayList mSelected = new ArrayList();
    private UILabel mSelectedLabel;

    public static void Show(int majorType, DragonSelectHandler handler, string mode, ArrayList selected)
    {
        GameObject go = Instantiate(AssetManager.LoadAtModule("DragonSelectController", "DragonSmelt")) as GameObject;
        go.name = "DragonSelect";
        PopupManager.AddPopup(go, true, false);
        go.GetComponent<DragonSelectController>().Init(majorType, handler, mode, selected);
    }

    private void Init(int majorType, DragonSelectHandler handler, string mode, ArrayList selected)
    {
        mMajorType = majorType;
        mHandler = handler;
        mMode = mode;
        List<object> items = GetCandidates();
        // The current choice is kept as far as its items are still candidates.
        foreach (object item in selected)
        {
            object candidate = items.Find(c => Key(c) == Key(item));
            if (candidate != null)
            {
                mSelected.Add(candidate);
            }
        }

        mSelectedLabel = UnityHelper.GetLabel(this, "Selected");
        UIListContent list = UnityHelper.Get<UIListContent>(this, "ScrollView/ListContent");
        string renderer = mMajorType == (int)ItemMajorType.MT_TREASURE ? "DragonTreasureController" : "DragonMaterial";
        list.ItemRenderer = AssetManager.LoadAtModule(renderer, "DragonSmelt");
        list.eventHandler = OnSelect;
        list.DataProvider = new ListCollection(items);
        EventDelegate.Add(UnityHelper.GetButton(this, "OkButton").onClick, OnClickOk);
        EventDelegate.Add(UnityHelper.GetButton(this, "CloseButton").onClick, OnClickClose);
        UpdateSelected();
    }

    /// <summary>
    /// Backup heroes not revived, of quality 4 or more and decomposable, by ascending qualifications;
    /// backup equipment that is decomposable (as CopyEquipValue), by ascending quality; or unworn,
    /// unrefined treasures of quality 5 or more that can be smelted, by ascending quality.
    /// </summary>
    private List<object> GetCandidates()
    {
        GlobalModel gm = ModelManager.GetModel<GlobalModel>();
        IEnumerable<object> items = new object[0];
        if (mMajorType == (int)ItemMajorType.MT_HERO_BACKUP)
        {
            items = gm.Heroes
                .Where(hv => hv.is_on == (int)PosMap.BACKUP && hv.relive_level == 0 && XmlModel.Get<XmlHero>(hv.hero_id).quality >= 4 && XmlModel.Get<XmlHero>(hv.hero_id).decompose_able == 1)
                .OrderBy(hv => XmlModel.Get<XmlHero>(hv.hero_id).qualifications)
                .Cast<object>();
        }
        else if (mMajorType == (int)ItemMajorType.MT_BACKUP)
        {
            items = gm.GetBackupEquips()
                .Where(equip => XmlModel.Get<XmlItemArm>(equip.item_id).decompose_able == 1)
                .OrderBy(equip => XmlModel.Get<XmlItemArm>(equip.item_id).quality)
                .Select(equip => { CopyEquipValue ev = new CopyEquipValue(); ev.copy(equip); return (object)ev; });
        }
        else if (mMajorType == (int)ItemMajorType.MT_TREASURE)
        {
            items = gm.Treasures
                .Where(tv => tv.hpos == 0 && tv.refine == 0 && XmlModel.Get<XmlItemTreasure>(tv.item_id).quality >= 5 && XmlModel.Get<XmlItemTreasure>(tv.item_id).can_smelt == 1)
                .OrderBy(tv => XmlModel.Get<XmlItemTreasure>(tv.item_id).quality)
                .Cast<object>();
        }
        return items.ToList();
    }

    private void OnSelect(string type, object data)
    {
        if (mSelected.Contains(data))
        {
            mSelected.Remove(data);
        }
        else if (mSelected.Count >= MAX_COUNT)
        {
            LabelAlert.Show("最多只能选择" + MAX_COUNT + "个");
        }
        else
        {
            mSelected.Add(data);
        }
        UpdateSelected();
    }

    /// <summary>
    /// "已选择(n/5)：" and the names of the chosen items.
    /// </summary>
    private void UpdateSelected()
    {
        List<string> names = new List<string>();
        foreach (object item in mSelected)
        {
            names.Add(Name(item));
        }
        mSelectedLabel.text = "已选择(" + mSelected.Count + "/" + MAX_COUNT + ")：" + string.Join(",", names);
    }

    private void OnClickOk()
    {
        PopupManager.RemovePopup(gameObject, true);
        mHandler(mMode, mMajorType, mSelected);
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    private static string Key(object item)
    {
        if (item is HeroValue)
        {
            return "hero" + (item as HeroValue).htid;
        }
        if (item is CopyEquipValue)
        {
            return "equip" + (item as CopyEquipValue).etid;
        }
        if (item is TreasureValue)
        {
            return "treasure" + (item as TreasureValue).etid;
        }
        return string.Empty;
    }

    private static string Name(object item)
    {
        if (item is HeroValue)
        {
            return XmlModel.Get<XmlHero>((item as HeroValue).hero_id).name;
        }
        if (item is CopyEquipValue)
        {
            return XmlModel.Get<XmlItemArm>((item as CopyEquipValue).item_id).name;
        }
        return XmlModel.Get<XmlItemTreasure>((item as TreasureValue).item_id).name;
    }
}
