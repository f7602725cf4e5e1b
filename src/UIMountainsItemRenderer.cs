/*
 * Map tile for one guild. CommitData picks the mountain sprite and name color from the guild's
 * dragon_ball_num, using the building_change thresholds in the first XmlBallRob entry. It also
 * shows the pearl count and marks hostile guilds. Clicking the tile raises "Open_snatch_win" with
 * the guild data.
 */
using UnityEngine;

public class UIMountainsItemRenderer : UIItemRenderer {
	//山体
	private UISprite mImage;
	//名称
	private UILabel mNameLabel;

	private UISprite mIcon;

	private UILabel mNumLabel;
	
	private UISprite mDiDui;
	protected override void Start()
	{
		mImage = UnityHelper.GetSprite (transform, "Image");
		mNameLabel = UnityHelper.GetLabel (transform, "NameLabel");
		mIcon = UnityHelper.GetSprite (transform, "Icon");
		mNumLabel = UnityHelper.GetLabel (mIcon.transform, "Label");
		mDiDui = UnityHelper.GetSprite (transform, "Didui");
		
		base.Start ();
		UIEventListener.Get (gameObject).onClick = OnClickImage ;
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			FamilyDragonInfValue FDInfvalue = mData as FamilyDragonInfValue;
			XmlBallRob upgradevalue = XmlModel.GetAll<XmlBallRob> ()[0];

			// Start from the default color tag. A matched tier may replace it before the name is
			// appended.
			mNameLabel.text = "[00A2FF]";
			string[] upgrade = upgradevalue.building_change.Split(new char[]{'|'});
			// building_change holds '|'-separated "threshold,tier" pairs, scanned from the last
			// pair down, and the first threshold the count reaches wins. With "0,1|5,2|10,3" and 7
			// balls, "10,3" fails and "5,2" matches, giving mountains2. If nothing matches, the
			// sprite stays mountains1.
			for(int i = upgrade.Length-1;i >=0;i--){
				string[] uname = upgrade[i].Split(new char[]{','});
				mImage.spriteName = "mountains1";
				if(FDInfvalue.dragon_ball_num >= int.Parse(uname[0])){
					mImage.spriteName = "mountains"+uname[1];
					// Only tiers 2 and 3 change the name color. Any other tier keeps the default.
					switch(uname[1])
					{
					case "3":
						mNameLabel.text = "[FFAE00]";
						break;
					case "2":
						mNameLabel.text = "[FF00C6]";
						break;
					default:
						break;
					}
					break;

				}
			}
			// [-] closes the color tag opened above.
			mNameLabel.text += FDInfvalue.family_name +"[-]";
			mIcon.spriteName = "daoju_"+GrabPearlModel.dragon_type;
			mNumLabel.text =  "X"+FDInfvalue.dragon_ball_num;
			
			// Hide first and show only on a match, so a reused tile does not keep the previous
			// guild's mark.
			mDiDui.gameObject.SetActive(false);
			for(int i = 0;i < GrabPearlModel.hostile_list.Count;i++)
			{
				if (FDInfvalue.family_id == GrabPearlModel.hostile_list [i]) {
					mDiDui.gameObject.SetActive(true);
					break;
				}
				
			}
		}
	}
	
	
	private void OnClickImage(GameObject go)
	{
		eventHandler.Invoke ("Open_snatch_win",mData);
	}
}
