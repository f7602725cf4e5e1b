/*
 * Renders one list row from an ItemValue[] by filling a UIGrid with ItemDetailRenderer children,
 * one per entry. Children are created on first use and kept, so later commits only reassign their
 * Data. The grid is then asked to reposition.
 */
using UnityEngine;


public class UIItemListItemRenderers : UIItemRenderer
{
	private ItemValue[] itemValueArr;
	private GameObject[] cells;

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start () {
		base.Start();
		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}

	private void OnClickItem(GameObject gameObject){

	}
	
	/// <summary>
	/// 数据变化
	/// </summary>
	protected override void CommitData()
	{
		itemValueArr = (ItemValue[])mData;
		if (itemValueArr != null)
		{
			if(cells == null)
			{
				// The cells array is sized from the first array committed and reused after.
				cells = new GameObject[itemValueArr.Length];
			}
			GameObject prefab = AssetManager.LoadAtModule("ItemDetailRenderer","Dungeon");
			UIGrid grid = base.GetComponent<UIGrid>();
			int i =0;
			for(int count = itemValueArr.Length; i< count;i++)
			{
				// An existing cell is only given new data; a missing one is instantiated under the
				// grid first.
				if(cells[i] != null)
				{
					UIItemDetailRenderer detailRender = cells[i].GetComponent<UIItemDetailRenderer>();
					detailRender.Data = itemValueArr[i];
				}else{
					cells[i] = Object.Instantiate(prefab) as GameObject;
					cells[i].transform.parent = grid.transform;
					cells[i].transform.localScale = Vector3.one;
					UIItemDetailRenderer detailRender = cells[i].GetComponent<UIItemDetailRenderer>();
					detailRender.transform.localPosition = new Vector3(0,0,0);
					detailRender.Data = itemValueArr[i];
				}
			}
			// Asks the grid to lay the cells out again after children were added or changed.
			grid.repositionNow = true;
		}
	}
}
