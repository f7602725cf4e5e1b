/*
 * Lays out an ItemValue[] as a clipped, scrolling grid of rows inside a background sized to fit.
 * Setting Data redraws at once. The array is cut into rows of displayNum entries, and each row is
 * handed to the list content as one item. The visible height follows displayRow.
 */
using UnityEngine;

public class ItemListSprite : MonoBehaviour {

	public int displayRow = 3;
	public int displayNum = 4;
	public UISprite background;
	public UIPanel scrollView;
	public UISprite titleBackground;
	public UILabel titleLabel;
	public string title = string.Empty;
	public bool isTitle = true;

	public UIListContent mListContent;

	object mData;

	void Awake () {

	}

	void Start () {
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemListItemRenderers","Dungeon");
		mListContent.eventHandler = OnTriggerEvent;
	}
	
	public virtual object Data
	{
		set{
			mData = value;
			CommitData();
		}
		get{
			return mData;
		}
	}

	public void CommitData(){
		if(mData != null){
			if(isTitle){
				titleBackground.gameObject.SetActive(true);
				titleLabel.text = title;
			}else{
				titleBackground.gameObject.SetActive(false);
			}
			Vector4 clipRegion = new Vector4();
			Vector4 baseClipRegion = scrollView.baseClipRegion;
			clipRegion.x = baseClipRegion.x;
			// Each row is 140 high and the clip shifts by 67 per row below three: displayRow 2
			// gives y = 67 and height 280.
			clipRegion.y = ((3 - displayRow)*67);
			clipRegion.z = baseClipRegion.z;
			clipRegion.w = 140 * displayRow;
			scrollView.baseClipRegion = clipRegion;
			//设置每个tile
			ListCollection dataProvider = new ListCollection();

			// Data must be an ItemValue[]; any other object fails this cast.
			ItemValue[] items = (ItemValue[])mData;
			int count = items.Length;
			// Row count is count/displayNum rounded up. For 10 items and 4 per row, n runs 0 to 2,
			// and the last row holds two items and two null slots.
			for (int n = 0; n < (float)count/(float)displayNum; n++) {
				ItemValue[] rowItems = new ItemValue[displayNum];
				for (int i = 0; i < displayNum; i++) {
					if(n * displayNum + i < count){
						rowItems[i] = items[n * displayNum + i];
					}
				}
				dataProvider.Add(rowItems);
			}
			mListContent.DataProvider = dataProvider;
			// Width is 145 per column, capped at 580 once four or more columns are used.
			background.width = displayNum >= 4 ? 580 : displayNum * 145;
			// Height grows only with the rows actually filled, up to displayRow; a displayRow
			// outside 1–3 leaves the height unchanged.
			if(displayRow == 1){
				background.height = 160;
			}else if(displayRow == 2){
				if(count <= displayNum){
					background.height = 160;
				}else{
					background.height = 310;
				}
			}else if(displayRow == 3){
				if(count <= displayNum){
					background.height = 160;
				}else if(count > displayNum && count <= displayNum * 2){
					background.height = 310;
				}else{
					background.height = 450;
				}
			}
		}
	}

	/// <summary>
	/// 事件处理
	/// </summary>
	void OnTriggerEvent(string type, object data)
	{
	}
}
