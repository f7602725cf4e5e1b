/*
 * Shows the smelt help panel: Start hooks up the close button and fills the description label once
 * with the fixed rules text. Closing only deactivates the panel's object, which
 * DragonSmeltController's help button activates again.
 */
using UnityEngine;

public class DragonSmeltExplainController : Controller 
{
	private UIButton mBtnClose ;
	private 	UILabel mLblDesc ;
	protected override void Start () {
		base.Start() ;
		
		mBtnClose = UnityHelper.Get<UIButton>(transform,"BtnClose") ;
		EventDelegate.Add(mBtnClose.onClick,OnClickClose) ;
		mLblDesc = UnityHelper.GetLabel(transform,"Desc/LabelDesc") ;
		mLblDesc.text = "1.点击“+”进入选择英雄与装备界面，只可以同时熔炼最多5个英雄、装备、宝物。" +
						"\n2.只可熔炼紫色品质和橙色品质以上的未进阶英雄，熔炼后返回所有升级花费并获得精元。" +
						"\n3.只可熔炼蓝色品质、紫色品质和橙色品质装备，熔炼后返回所有升级花费并获得洗练石。" +
						"\n4.只可熔炼橙色品质的未精炼宝物，熔炼后可获得宝物精华及返回所有强化经验。" +
						"\n5.物品熔炼后，该物品将消失。";
		mLblDesc.MakePixelPerfect() ;
	}
	
	private void OnClickClose(){
		AudioManager.PlayButtonSound();
		gameObject.SetActive(false) ;
	}
}
