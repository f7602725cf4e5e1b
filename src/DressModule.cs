using UnityEngine;

/// <summary>
/// The root of the "Dress" module: the worn-costume screen (DressController) on the root with its
/// form, and the spare list (DressListController) on the "DressList" child, closed until the screen
/// switches to it. The list's rows go in the list content under its scroll panel.
/// </summary>
public class DressModule : Controller
{
    private void Awake()
    {
        GameObject list = transform.Find("DressList").gameObject;
        list.SetActive(false);
        transform.Find("DressList/ScrollPanel/ListContent").gameObject.AddComponent<UIListContent>();
        list.AddComponent<DressListController>();
        gameObject.AddComponent<DressController>();
    }
}
