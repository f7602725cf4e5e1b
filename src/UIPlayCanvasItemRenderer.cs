/*
 * Team slot in the grab team window. With a MyCrewInfoValue it shows the hero image, the name
 * colored by that hero's quality, and a crown when the member is the current user, and it enables
 * dragging. With null data it hides all of these and disables dragging.
 */
using UnityEngine;

public class UIPlayCanvasItemRenderer : UIItemRenderer {

	private UIGoodsItemRenderer mGoods;
	
	
	private UILabel mName;
	//皇冠
	private UISprite mCrown;

	//拖拽功能
	private ExampleDragDropItem mEDDI;
	
	protected override void Start()
	{
		//整体物品
		mGoods =  UnityHelper.Get<UIGoodsItemRenderer>(transform , "GoodsItemRenderer");
		
		
		//名称
		mName = UnityHelper.GetLabel(transform,"Name");
		
		
		
		mCrown = UnityHelper.GetSprite(transform,"Crown");
		
		//拖拽
		mEDDI = GetComponent<ExampleDragDropItem> ();
		// Dragging starts off. CommitData turns it on only while the slot holds a member.
		mEDDI.enabled = false;
		base.Start();
		
		
	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			mEDDI.enabled = true;
			MyCrewInfoValue value = mData as MyCrewInfoValue;
			mGoods.gameObject.SetActive(true);
			ResourceValue vvalue = new ResourceValue();
			vvalue.id = value.img_id;
			vvalue.ctype = "hero";
			mGoods.Data = vvalue.ToValue();
			// The hero entry is looked up by img_id, the same id used for the image, to get the
			// name's quality color.
			XmlHero shero = XmlModel.Get<XmlHero>(vvalue.id);
			mName.gameObject.SetActive(true);
			mName.text = value.nick_name;
			mName.color = ColorConfig.GetColor(shero.quality);
			if(value.user_id == GlobalModel.GetUser().id)
			{
				mCrown.gameObject.SetActive(true);
			}
			else
			{
				mCrown.gameObject.SetActive(false);
			}

		}
		else
		{
			mGoods.gameObject.SetActive(false);
			mCrown.gameObject.SetActive(false);
			mEDDI.enabled = false;
			mName.gameObject.SetActive(false);
			
		}
	}
}
