/*
 * Setting Data clears the grid and builds one ItemListSprite per entry from the Dungeon module's
 * prefab, each titled with its floor. The close button is wired once in Start and forwards to
 * eventHandler when one is set.
 */
using UnityEngine;

/// <summary>
/// The special rewards of every demon-tower floor that has one (Data: TowerSpecialRewardData), a
/// reward grid titled with the floor each; closing calls eventHandler.
/// </summary>
public class TowerAllSpecialReward : MonoBehaviour
{
    public UIGrid grid;
    public UIButton closeButton;
    public EventDelegate.Callback eventHandler;

    private ListCollection mData;

    private void Start()
    {
        EventDelegate.Add(closeButton.onClick, OnClose);
    }

    public ListCollection Data
    {
        get { return mData; }
        set
        {
            mData = value;
            // Destroy is deferred to the end of the frame, so the old rows are still children
            // while the new ones are added.
            foreach (Transform child in grid.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject prefab = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
            // Every entry must be a TowerSpecialRewardData, and a null Data throws here.
            for (int i = 0; i < mData.Count; i++)
            {
                TowerSpecialRewardData reward = (TowerSpecialRewardData)mData[i];
                GameObject go = Instantiate(prefab) as GameObject;
                // For example, floor 10 gives the name "Floor10".
                go.name = "Floor" + reward.floor;
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                ItemListSprite itemList = go.GetComponent<ItemListSprite>();
                itemList.title = "第" + reward.floor + "层";
                itemList.Data = reward.itemValues;
            }
            grid.repositionNow = true;
        }
    }

    private void OnClose()
    {
        if (eventHandler != null)
        {
            eventHandler();
        }
    }
}
