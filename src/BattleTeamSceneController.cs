/*
 * Applies a BattleSceneValue to the battle background, which BattleTeamController.Start passes as
 * Data. The atlas comes from GetBattleScenePath(name), and the two sprites are named name + "_1"
 * and name + "_2"; the scene music then plays.
 */
using UnityEngine;

public class BattleTeamSceneController : UIScriptBehaviour {
	private UISprite mPart1;
	private UISprite mPart2;
	
	protected override void Start() {
		//===== 一切皆准备就绪之后, 初始化它 =====
		mPart1 = UnityHelper.GetSprite(transform, "Part1");
		mPart2 = UnityHelper.GetSprite(transform, "Part2");
		base.Start();
	}
	
	protected override void CommitData() {
		var data = mData as BattleSceneValue;
		if (data != null) {
			// 更新背景
			string path = AssetURI.GetBattleScenePath(data.name);
			var atlas = AssetManager.Load<UIAtlas>(path);
			mPart1.atlas = atlas;
			mPart1.spriteName = data.name + "_1";
			mPart2.atlas = atlas;
			mPart2.spriteName = data.name + "_2";
			
			// 播放音乐
			AudioManager.GetInstance().PlayMusic(data.music, false);
		}
	}
	
	/// <summary>
	/// PlayMusicBack runs when the scene is destroyed, so the music that played before the battle
	/// returns.
	/// </summary>
	void OnDestroy() {
		// 音乐回归
		AudioManager.GetInstance().PlayMusicBack();
	}
}
