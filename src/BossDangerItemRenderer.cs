/*
 * Renders one top-damage entry: total damage, level, nickname with an optional family tag, and the
 * rank set by the boss model. Its button reports the entry back as clickItem.
 */
using UnityEngine;

public class BossDangerItemRenderer : UIItemRenderer {

	public UILabel lblDanger;
	public UILabel lblLevel;
	public UILabel lblName;
	public UILabel lblRank;
	
	public UIButton btnFormation;

	protected override void Start() 
	{
		EventDelegate.Add (btnFormation.onClick, OnClickFormation);

		base.Start();
	}

	void OnClickFormation()
	{
		AudioManager.PlayButtonSound();

		if( eventHandler != null )
			eventHandler.Invoke( "clickItem", mData );
	}

	
	protected override void CommitData()
	{
		BossBattleTopListVO data = (BossBattleTopListVO)mData;

		lblDanger.text = "[7b3d08]造成伤害总量：[-][009900]"+data.hurt_hp;
		lblDanger.MakePixelPerfect();
		
		lblLevel.text = data.level.ToString();
		lblLevel.MakePixelPerfect();
		
		if(data.family_name != string.Empty )
		{
			lblName.text = data.nickname + "[FFFF66]["+data.family_name+"]";
		}
		else
		{
			lblName.text = data.nickname;
		}
		lblName.MakePixelPerfect();
		
		lblRank.text = (data.rank).ToString();
		lblRank.MakePixelPerfect();
		// This is set after MakePixelPerfect, so the fixed width replaces the size that call
		// computed.
		lblRank.width = 100;
	}
}
