/*
 * Panel showing the dragon trophy reward that BattleTeamController passes from the model's
 * GetDragon. CommitData looks up the resource config by id; when found, it shows the GetItem group
 * with the icon and a "name", newline, "X" + count caption. Null data, data that is not a
 * ResourceValue, or an id with no config shows the NoItem group instead. Both buttons destroy the
 * panel.
 */
using UnityEngine;

public class UIBattleTeamDragonReward : UIScriptBehaviour {
	private GameObject mNoItem;
	private GameObject mGetItem;
	private UISprite mIcon;
	private UILabel mNumber;
	
	protected override void Start() {
		mNoItem = UnityHelper.GetObject(transform, "NoItem");
		mGetItem = UnityHelper.GetObject(transform, "GetItem");
		mIcon = UnityHelper.GetSprite(mGetItem, "Icon");
		mNumber = UnityHelper.GetLabel(mGetItem, "Number");
		UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(confirm.onClick, OnClickClose);
		EventDelegate.Add(close.onClick, OnClickClose);
		
		base.Start();
	}
	
	//===== 外部接口 =====
	protected override void CommitData() {
		ResourceValue val = mData as ResourceValue;
		if (val != null) {
			XmlResourceBaseCell res = XmlModel.Get<XmlResourceBaseCell>(val.id);
			if (res != null) {
				mNoItem.SetActive(false);
				mGetItem.SetActive(true);
				mIcon.spriteName = res.head_icon;
				mNumber.text = res.name + "\nX" + val.num;
				return;
			}
		}
		mNoItem.SetActive(true);
		mGetItem.SetActive(false);
	}
	
	private void OnClickClose() {
		Destroy(gameObject);
	}
}
