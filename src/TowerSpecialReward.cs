using UnityEngine;

/// <summary>
/// The special reward of the demon tower's current floor (Data) in a reward grid; closing hides it.
/// </summary>
public class TowerSpecialReward : MonoBehaviour
{
    public ItemListSprite itemList;
    public UIButton closeButton;

    private ItemValue[] mData;

    private void Start()
    {
        EventDelegate.Add(closeButton.onClick, OnClose);
    }

    public ItemValue[] Data
    {
        get { return mData; }
        set
        {
            mData = value;
            itemList.isTitle = false;
            itemList.Data = mData;
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
