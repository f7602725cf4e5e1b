using UnityEngine;

/// <summary>
/// The costume popup: the costume's icon, name and attributes. Mode 3 is the worn costume, with a
/// replace and a remove button that close the popup and hand "DressReplace" or "DressSetdown" and
/// the costume to the handler; any other mode (4) only views it.
/// </summary>
public class DressPopup : MonoBehaviour
{
    public const int MODE_SETUP = 3;

    private EquipDressValue mDress;
    private TypeEventHandler mHandler;

    public static void Show(EquipDressValue dress, int mode, TypeEventHandler handler)
    {
        GameObject go = Instantiate(AssetManager.LoadAtControls("DressPopup")) as GameObject;
        go.name = "DressPopup";
        PopupManager.AddPopup(go, true, false);
        go.GetComponent<DressPopup>().Init(dress, mode, handler);
    }

    private void Init(EquipDressValue dress, int mode, TypeEventHandler handler)
    {
        mDress = dress;
        mHandler = handler;
        XmlDress xmlDress = XmlModel.Get<XmlDress>(dress.item_id);
        if (xmlDress != null)
        {
            UnityHelper.GetSprite(this, "Item/Color").spriteName = "frame_color_" + xmlDress.quality;
            UnityHelper.GetSprite(this, "Item/Frame").spriteName = "item_frame_" + xmlDress.quality;
            UnityHelper.GetSprite(this, "Item/Icon").spriteName = xmlDress.head_icon;
            UnityHelper.GetLabel(this, "Name").text = xmlDress.name;
        }
        UnityHelper.GetLabel(this, "Attribute").text = EquipHelper.GetDressAttributeString(dress);

        UIButton replace = UnityHelper.GetButton(this, "ReplaceButton");
        UIButton setdown = UnityHelper.GetButton(this, "SetdownButton");
        replace.gameObject.SetActive(mode == MODE_SETUP);
        setdown.gameObject.SetActive(mode == MODE_SETUP);
        EventDelegate.Add(replace.onClick, OnClickReplace);
        EventDelegate.Add(setdown.onClick, OnClickSetdown);
        EventDelegate.Add(UnityHelper.GetButton(this, "CloseButton").onClick, OnClickClose);
    }

    private void OnClickReplace()
    {
        Close("DressReplace");
    }

    private void OnClickSetdown()
    {
        Close("DressSetdown");
    }

    private void OnClickClose()
    {
        Close(null);
    }

    private void Close(string type)
    {
        PopupManager.RemovePopup(gameObject, true);
        if (type != null && mHandler != null)
        {
            mHandler(type, mDress);
        }
    }
}
