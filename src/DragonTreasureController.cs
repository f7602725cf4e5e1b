/*
 * Wraps the bag's treasure sell renderer: Start instantiates that prefab as a child at zero
 * position and unit scale, and hides its silver coin. Clicks on it are forwarded to this
 * renderer's eventHandler as "Change", and CommitData passes mData on to it.
 */
using UnityEngine;

public class DragonTreasureController : UIItemRenderer 
{
	private UIBagTreasureSellRenderer mItemRender;
	private UILabel mPrice ;
	private UISprite mSilverCoin ;
	
	protected override void Start () {
		
		GameObject origin = AssetManager.LoadAtModule("BagTreasureSellRenderer","Bag");
		GameObject ins = GameObject.Instantiate(origin) as GameObject;
		ins.transform.parent = gameObject.transform ;
		ins.transform.localPosition = Vector3.zero;
		ins.transform.localScale = Vector3.one;
		mItemRender = ins.GetComponent<UIBagTreasureSellRenderer>();
		mItemRender.eventHandler = OnClick;
		
		
		mSilverCoin = UnityHelper.GetSprite(mItemRender,"SilverCoin") ;
		mSilverCoin.gameObject.SetActive(false) ;
		
		base.Start() ;
	}
	
	private void OnClick(string type,object data){
		if(eventHandler != null)
		{
			eventHandler ("Change",data);
		}
	}
	protected override void CommitData(){
		base.CommitData() ;
		mItemRender.Data = mData ;
	}
}
