/*
 * Popup with three buttons found by path under Center. The service-gift button is shown only when
 * the user's service_gift equals 1. First-charge opens the MoreActivity module, and close hides
 * this popup's game object.
 */
using UnityEngine;

public class TwinkleController : Controller
{

    protected override void Start()
    {
        UIButton serviceGift = UnityHelper.GetButton(transform, "Center/ServiceGift");
        UIButton firstCharge = UnityHelper.GetButton(transform, "Center/FirstCharge");
        UIButton close = UnityHelper.GetButton(transform, "Center/Close");

        serviceGift.gameObject.SetActive(GlobalModel.GetUser().service_gift == 1);

        EventDelegate.Add(serviceGift.onClick, OnClickServiceGift);
        EventDelegate.Add(firstCharge.onClick, OnClickFirstCharge);
        EventDelegate.Add(close.onClick, OnClickClose);

    }

    void OnClickServiceGift()
    {
        ModuleManager.Show("ServiceGift");
    }

    void OnClickFirstCharge()
    {
        MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
        // UIButton.current is the button being clicked, so that button's object name is stored on
        // the model before the module opens.
        model.defaultModule = UIButton.current.name;

        ModuleManager.Show("MoreActivity");
    }

    void OnClickClose()
    {
        ModuleManager.Hide(gameObject, true);
    }
}
