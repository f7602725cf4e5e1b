/*
 * Dress screen for the user's hero. It shows the equipped dress's icon, the hero body image
 * wearing it and its base stats, or the plain body and zero stats when nothing is equipped. It
 * keeps mDress in step with DressModel by re-reading GetSetupDress whenever the model reports a
 * setup or setdown. Clicking the dress slot either opens a popup for the equipped dress or
 * switches to the DressList sibling view. The popup's replace and setdown actions route back
 * through OnOperateDress.
 */
using UnityEngine;

public class DressController : MonoBehaviour
{
    private GameObject mDressForm;
    private GameObject mDressList;
    private UITexture mHeroBody;
    private UISprite mDressColor;
    private UISprite mDressFrame;
    private UISprite mDressIcon;
    private UILabel mAttribute1;
    private UILabel mAttribute2;
    private UILabel mAttribute3;
    private UIButton mBackButton;
    private DressModel mDressModel;
    private EquipDressValue mDress;

    private void Start()
    {
        mDressForm = UnityHelper.GetObject(transform, "DressForm");
        mDressList = UnityHelper.GetObject(transform, "DressList");
        mHeroBody = UnityHelper.Get<UITexture>(mDressForm, "Center/HeroBody");
        mDressColor = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Color");
        mDressFrame = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Frame");
        mDressIcon = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Icon");
        mAttribute1 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute1");
        mAttribute2 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute2");
        mAttribute3 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute3");
        mBackButton = UnityHelper.Get<UIButton>(mDressForm, "Back");
        mDressModel = ModelManager.GetModel<DressModel>();
        // These observers are removed in OnDestroy; otherwise the model would keep calling into a
        // destroyed controller.
        mDressModel.AddObserver("SetupSucceed", OnSetupSucceed);
        mDressModel.AddObserver("SetdownSucceed", OnSetdownSucceed);
        // Initial display. GetSetupDress returns the model's cached dress or loads it from
        // GlobalModel.
        ChangeDress(mDressModel.GetSetupDress());
        GameObject dressItem = UnityHelper.GetObject(mDressForm, "Center/DressItem");
        UIEventListener.Get(dressItem).onClick = OnClickDress;
        EventDelegate.Add(mBackButton.onClick, OnClickBack);
    }

    private void OnDestroy()
    {
        if (mDressModel != null)
        {
            mDressModel.RemoveObserver("SetupSucceed", OnSetupSucceed);
            mDressModel.RemoveObserver("SetdownSucceed", OnSetdownSucceed);
            mDressModel = null;
        }
    }

    private void ChangeDress(EquipDressValue value)
    {
        // The hero is looked up for both branches: its gender picks the dress body image, and its
        // body_img is used when nothing is equipped.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);

        if (value != null)
        {
            XmlDress xmlDress = XmlModel.Get<XmlDress>(value.item_id);
            // The EquipIcon atlas is assigned to the icon on each change, because the dress's
            // head_icon is looked up in it.
            GameObject go = AssetManager.LoadAtCommon("EquipIcon");
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            mDressColor.spriteName = "frame_color_" + xmlDress.quality;
            mDressColor.gameObject.SetActive(true);
            mDressFrame.spriteName = "item_frame_" + xmlDress.quality;
            mDressFrame.gameObject.SetActive(true);
            mDressIcon.atlas = atlas;
            mDressIcon.spriteName = xmlDress.head_icon;
            mDressIcon.gameObject.SetActive(true);
            string bodyImg = xmlDress.body_img_changem;
            //女性的是 body_img_change 字段
            if (xmlHero.gender != 1)
            {
                bodyImg = xmlDress.body_img_change;
            }
            string heroBodyPath = AssetURI.GetHeroPath(bodyImg);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(heroBodyPath);
            mAttribute1.text = "[ffff00]体力: [00ff00]+" + xmlDress.base_physical + "[-]\n" +
                "力量: [ff0000]+" + xmlDress.base_strength + "[-]\n" +
                "法力: [ff00ff]+" + xmlDress.base_magic + "[-]" + "[-]";
            mAttribute2.text = "攻击  [00ff00]+" + xmlDress.base_attack + "[-]\n" +
                "物防  [00ff00]+" + xmlDress.base_physical_defend + "[-]";
            mAttribute3.text = "生命  [00ff00]+" + xmlDress.base_hp + "[-]\n" +
                "法防  [00ff00]+" + xmlDress.base_magic_defend + "[-]";
        }
        else
        {
            mDressColor.gameObject.SetActive(false);
            mDressFrame.gameObject.SetActive(false);
            mDressIcon.gameObject.SetActive(false);
            string heroBodyPath = AssetURI.GetHeroPath(xmlHero.body_img);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(heroBodyPath);
            // With no dress, every stat line shows +0 in the same layout and colours as the
            // equipped case.
            mAttribute1.text = "[ffff00]体力: [00ff00]+0[-]\n" +
                "力量: [ff0000]+0[-]\n" +
                "法力: [ff00ff]+0[-]" + "[-]";
            mAttribute2.text = "攻击  [00ff00]+0[-]\n" +
                "物防  [00ff00]+0[-]";
            mAttribute3.text = "生命  [00ff00]+0[-]\n" +
                "法防  [00ff00]+0[-]";
        }

        // Stored last so OnClickDress sees the dress now shown; null means the slot is empty.
        mDress = value;
    }

    private void ShowDressList()
    {
        mDressList.SetActive(true);
        mDressForm.SetActive(false);
    }

    /// <summary>
    /// Both handlers re-read from the model. DressModel clears its cache before notifying, so the
    /// new equipped dress is fetched.
    /// </summary>
    private void OnSetupSucceed(object data)
    {
        this.ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnSetdownSucceed(object data)
    {
        this.ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnClickDress(GameObject go)
    {
        // An equipped dress opens its popup in setup mode, with replace and setdown routed to
        // OnOperateDress. An empty slot goes straight to the list.
        if (mDress != null)
        {
            DressPopup.Show(mDress, DressPopup.MODE_SETUP, OnOperateDress);
        }
        else
        {
            ShowDressList();
        }
    }

    private void OnOperateDress(string type, object data)
    {
        if (type == "DressReplace")
        {
            ShowDressList();
        }
        else if (type == "DressSetdown")
        {
            var dress = data as EquipDressValue;
            // This only sends the request. The view updates when the model later reports
            // "SetdownSucceed".
            mDressModel.DoSetdown(dress.etid);
        }
    }

    private void OnClickBack()
    {
        ModuleManager.Show("Hero");
    }
}
