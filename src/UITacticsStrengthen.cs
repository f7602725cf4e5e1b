/*
 * Drives the tactic strengthening panel for one TacticsValue. It shows the tactic's name,
 * description, level, experience and its list of level-gated formation bonuses, and offers two
 * ways to gain experience. Fragment mode lists all fragments for one-click or batch strengthening,
 * and absorption mode lets the player pick another tactic from a popup and previews the level it
 * would reach. Requests go to TacticsModel, and the panel redraws when the model's
 * "StrengthenSucceed" or "AbsorbSucceed" observers fire or the global model reports a fragment
 * change. Start must run InitView before InitEvent, because InitEvent looks up buttons under
 * mAbsorption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PMTools.Event;

public class UITacticsStrengthen : UIScriptBehaviour
{
	public TypeEventHandler handler;
	private UILabel mName;
	private UILabel mDescription;
	private UILabel mAttribute;
	private UILabel mLevel;
	private UILabel mExp;
	private UIProgressBar mExpProgress;
	private UIProgressBar mExpProgressLight;
	private UIButton mBtnAbsorb;
	private UIScrollView mAttScrollView;
	private UIListLayout mLayout;
	
	private UITacticsIconRender mIconRender1;
	private UITacticsIconRender mIconRender2;

	private UILabel mCost;
	private TweenAlpha mLevelTween;

	private GameObject mNothing;
	private GameObject mFragment;
	private GameObject mAbsorption;
	private GameObject mCatalog;

	private UITacticsListPopup mListPopup;

	/// <summary>
	/// The list from GetAllFragments is kept and edited in place by OnUpdateFragment, and this same
	/// instance is handed to mLayout on each commit.
	/// </summary>
	private ListCollection mDataProvider;
	private TacticsModel mModel;
	private GlobalModel mGlobalModel;

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		GameObject info = UnityHelper.GetObject(transform, "Info");

		mName = UnityHelper.GetLabel(info, "Name");
		mDescription = UnityHelper.GetLabel(info, "Description");
		mAttribute = UnityHelper.GetLabel(info, "Attribute/Label");
		mAttScrollView = UnityHelper.Get<UIScrollView>(info, "Attribute");
		mBtnAbsorb = UnityHelper.GetButton(info, "Absorption");
		mIconRender1 = UnityHelper.Get<UITacticsIconRender>(info, "IconRender");

		GameObject strengthen = UnityHelper.GetObject(info, "Strengthen");
		mNothing = UnityHelper.GetObject(strengthen, "Nothing");
		mFragment = UnityHelper.GetObject(strengthen, "Fragment");
		mAbsorption = UnityHelper.GetObject(strengthen, "Absorption");
		// This is found under the parent rather than this panel, and it is hidden together with
		// the panel while a list popup is open.
		mCatalog = UnityHelper.GetObject(transform.parent, "Top/BtnCatalog");

		mLevel = UnityHelper.GetLabel(strengthen, "Level/Label");
		mExp = UnityHelper.GetLabel(strengthen, "ProgressBar/Label");
		mExpProgress = UnityHelper.Get<UIProgressBar>(strengthen, "ProgressBar");
		mExpProgressLight = UnityHelper.Get<UIProgressBar>(strengthen, "ProgressBarLight");

		mIconRender2 = UnityHelper.Get<UITacticsIconRender>(mAbsorption, "IconRender");
		mCost = UnityHelper.GetLabel(mAbsorption, "Cost");
		mLevelTween = mLevel.GetComponent<TweenAlpha>();

		mLayout = UnityHelper.Get<UIListLayout>(mFragment, "ScrollView/Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsMaterialRender", "Tactics");
		mLayout.EventHandler = OnClickMaterial;

		// The absorption view and the second icon start hidden, so the panel opens in fragment
		// mode.
		mAbsorption.gameObject.SetActive(false);
		mIconRender2.gameObject.SetActive(false);
	}

	private void InitEvent()
	{
		UIButton btnConfirm = UnityHelper.GetButton(mAbsorption, "Confirm");
		UIButton btnBack = UnityHelper.GetButton(mAbsorption, "Back");
		GameObject frame = UnityHelper.GetObject(mAbsorption, "ItemFrame");
		UIButton btnClose = UnityHelper.GetButton(transform, "Close");
		UIButton btnStrengthen = UnityHelper.GetButton(mFragment, "Strengthen");

		EventDelegate.Add(btnClose.onClick, OnClickClose);
		EventDelegate.Add(btnStrengthen.onClick, OnClickStrengthen);
		EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(btnBack.onClick, OnClickBack);
		EventDelegate.Add(mBtnAbsorb.onClick, OnClickAbsorption);
		UIEventListener.Get(frame).onClick = OnClickFrame;

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateTacticsFragment", OnUpdateFragment);

		mModel = ModelManager.GetModel<TacticsModel>();
		mDataProvider = mModel.GetAllFragments();
		mModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
		mModel.AddObserver("AbsorbSucceed", OnAbsorbSucceed);
	}

	protected override void CommitData()
	{
		TacticsValue data = mData as TacticsValue;
		if ( data != null )
		{
			XmlFormation formation = XmlModel.Get<XmlFormation>(data.fid);
			if ( formation == null )
			{
				return;
			}
			mName.text = formation.name;
			mName.color = ColorConfig.GetColor(formation.quality);
			mDescription.text = formation.desc;
			
			UpdateLevel();

			mLayout.DataProvider = mDataProvider;
			mIconRender1.Data = mData;
		}
	}

	private void UpdateLevel()
	{
		TacticsValue data = mData as TacticsValue;
		if ( data != null )
		{
			XmlFormation formation = XmlModel.Get<XmlFormation>(data.fid);
			if ( formation == null )
			{
				return;
			}
			// The old level is read back from the label, so the label must already hold an
			// integer. Comparing it with the new level decides whether to scroll the bonus list.
			// The absorb preview writes its projected level into this label, so a refresh after
			// OnClickBack compares against that projected value.
			bool isLevelUp = int.Parse(mLevel.text) < data.level;
			mLevel.text = data.level.ToString();
			if ( data.level >= formation.max_level )
			{
				mExp.text = "Max";
				mExpProgress.value = 1f;
			}
			else
			{
				XmlHeroLevelUp levelUp = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);
				// lv is indexed by level minus one. For example, at level 3 the requirement is
				// lv[2], and exp 40 against a requirement of 160 shows 40/160 and a bar at 0.25.
				int exp = levelUp.lv[data.level - 1];
				mExp.text = data.exp + "/" + exp;
				mExpProgress.value = (float)data.exp / exp;
			}

			string att = string.Empty;
			// formation_att is a comma-separated list of "unlockLevel:bonusId" pairs. Parts
			// without a colon, or with an unknown bonus, are skipped.
			string[] atts = formation.formation_att.Split(',');
			int index = 0;
			for ( int i = 0; i < atts.Length; ++i )
			{
				string[] value = atts[i].Split(':');
				if ( value.Length < 2 )
				{
					continue;
				}
				string desc = "(" + value[0] + "级解锁) ";
				XmlFormationAdd add = XmlModel.Get<XmlFormationAdd>(value[1]);
				if ( add == null )
				{
					continue;
				}
				if ( att != string.Empty )
				{
					att += "\n";
				}
				// Reached bonuses are wrapped in an NGUI black color tag and locked ones in grey.
				// index ends at the last reached entry's position in atts, and skipped parts still
				// count toward that position.
				if ( data.level >= int.Parse(value[0]) )
				{
					att += "[000000]" + desc + add.info + "[-]";
					index = i;
				}
				else
				{
					att += "[777777]" + desc + add.info + "[-]";
				}
			}
			mAttribute.text = att;

			// While the absorption view is open, the fragment and empty views stay hidden even
			// through a refresh.
			if (!mAbsorption.gameObject.activeSelf)
			{
				mNothing.SetActive(mDataProvider.Count == 0);
				mFragment.SetActive(mDataProvider.Count > 0);
			}

			if (isLevelUp)
			{
				mAttScrollView.ResetPosition();
				Vector3 pos = mAttScrollView.transform.localPosition;
				// The list scrolls toward the newest unlocked bonus, clamped between 0 and height
				// minus 134. For example, index 5 with a 300-high label gives min(30*4, 166),
				// which is 120; index 0 clamps to 0.
				pos.y += Mathf.Max(0f, Mathf.Min(30f * (index - 1), mAttribute.height - 134));
				SpringPanel.Begin( mAttScrollView.gameObject, pos, 10f);
			}
		}
	}

	private void ShowListPopup(ListCollection data)
	{
		GameObject prefab = AssetManager.LoadAtModule("TacticsListPopup", "Tactics");
		GameObject go = Instantiate(prefab) as GameObject;

		go.transform.parent = transform.parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		// The popup runs in Tactics mode and reports back through OnTypeEvent, which handles
		// "AddAbsorption" and "ClosePopup".
		mListPopup = go.GetComponent<UITacticsListPopup>();
		mListPopup.type = UITacticsListPopup.Type.Tactics;
		mListPopup.handler = OnTypeEvent;
		mListPopup.Data = data;
	}
	
	private void CloseListPopup()
	{
		if ( mListPopup != null )
		{
			Destroy(mListPopup.gameObject);
			mListPopup = null;
		}
	}

	private void OnTypeEvent(string type, object data)
	{
		switch( type )
		{
		case "AddAbsorption":
		{
			CloseListPopup();
			gameObject.SetActive(true);
			mCatalog.SetActive(true);

			mIconRender2.Data = data;
			mIconRender2.gameObject.SetActive(true);

			TacticsValue cur = mData as TacticsValue;
			TacticsValue absorbed = data as TacticsValue;

			XmlFormation formation = XmlModel.Get<XmlFormation>(cur.fid);
			XmlHeroLevelUp levelUp = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);

			// This is only a preview: nothing is sent to the model until the player confirms
			// through OnClickConfirm.
			int exp = TacticsHelper.CalculateExperience(absorbed);

			int addLevel = TacticsHelper.CalculateLevelIncrease(cur, exp);
			int level = cur.level + addLevel;
			int curExp = cur.exp + exp;
			// The progress and the next-level requirement are taken at the projected level: each
			// level crossed costs its lv entry.
			for ( int i = cur.level; i < level; ++i )
			{
				// Example: level 3 with exp 50, absorbing 200 with addLevel 1, gives level 4 and
				// curExp 250. The loop subtracts lv[2], say 100, leaving 150, which is shown
				// against lv[3].
				curExp -= levelUp.lv[i - 1];
			}
			int nextExp = levelUp.lv[level - 1];

			// At or past max_level the preview shows "Max" and a full light bar instead of a
			// ratio.
			string text = level >= formation.max_level ? "Max" : curExp + "/" + nextExp;
			float value = level >= formation.max_level ? 1 : ((float)curExp / nextExp);
			mLevel.text = level.ToString();
			mExp.text = text;
			mExpProgressLight.value = value;
			mExpProgressLight.gameObject.SetActive(true);
			// The level label's tween runs only when the preview gains a level. Otherwise alpha is
			// forced back to 1, so a label left partly faded by an earlier preview is fully
			// visible again.
			mLevelTween.enabled = addLevel > 0;
			if ( addLevel <= 0 )
			{
				mLevel.alpha = 1.0f;
			}

			// The cost label shows the experience the absorbed tactic would give.
			mCost.text = exp.ToString();
		}
		break;
		case "ClosePopup":
		{
			CloseListPopup();
			gameObject.SetActive(true);
			mCatalog.SetActive(true);
		}
		break;
		}
	}

	/// <summary>
	/// Removes every observer added in InitEvent, so the models no longer call back into this
	/// panel. OnClickClose reaches this through Destroy(gameObject).
	/// </summary>
	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
			mModel.RemoveObserver("AbsorbSucceed", OnAbsorbSucceed);
			mModel = null;
		}
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateTacticsFragment", OnUpdateFragment);
			mGlobalModel = null;
		}
	}

	private void OnClickMaterial(string type, object data)
	{
		// Each click on a fragment row sends one strengthen request for that fragment; the view
		// changes only when the model's observers fire.
		TacticsValue tactics = mData as TacticsValue;
		TacticsFragmentValue fragment = data as TacticsFragmentValue;
		if ( tactics != null && fragment != null )
		{
			// 强化一次
			mModel.DoStrengthenOnce(tactics.tid, fragment.etid);
		}
	}

	private void OnClickStrengthen()
	{
		// Only the YES button of this confirmation leads to the batch request in
		// OnCloseStrengthenAlert.
		Alert.Show("系统将自动吸收50个残章碎片，是否继续？", string.Empty, 3u, null, OnCloseStrengthenAlert);
	}

	private void OnClickAbsorption()
	{
		// Switches to absorption mode by hiding the absorb button and both fragment views;
		// OnClickBack reverses each of these changes.
		mBtnAbsorb.gameObject.SetActive(false);
		mAbsorption.SetActive(true);
		mNothing.SetActive(false);
		mFragment.SetActive(false);
	}

	private void OnClickBack()
	{
		mBtnAbsorb.gameObject.SetActive(true);
		mAbsorption.SetActive(false);
		mIconRender2.gameObject.SetActive(false);
		mExpProgressLight.gameObject.SetActive(false);
		mLevelTween.enabled = false;
		mLevel.alpha = 1.0f;
		mCost.text = "0";
		// Restores the real level, experience and fragment or empty view after the preview
		// overwrote them.
		UpdateLevel();
	}

	private void OnClickConfirm()
	{
		Alert.Show("是否确定吸收该阵法的所有经验？\n被吸收的阵法不会消失！", string.Empty, 3u, null, OnCloseAbsorbAlert);
	}

	private void OnCloseStrengthenAlert(uint detail)
	{
		if ( detail == AlertButton.YES )
		{
			TacticsValue tactics = mData as TacticsValue;
			if ( tactics != null )
			{
				// 批量强化
				mModel.DoStrengthenMore(tactics.tid);
			}
		}
	}

	private void OnCloseAbsorbAlert(uint detail)
	{
		if ( detail == AlertButton.YES )
		{
			TacticsValue cur = mData as TacticsValue;
			// The tactic to absorb is the one the popup placed in the second icon; if none was
			// picked, nothing is sent.
			TacticsValue data = mIconRender2.Data as TacticsValue;
			if ( cur != null && data != null )
			{
				// 吸收经验
				mModel.DoAbsorb(cur.tid, data.tid);
			}
		}
	}

	private void OnClickFrame(GameObject go)
	{
		TacticsValue cur = mData as TacticsValue;
		// This panel and the catalog button both hide while the popup is open, and either popup
		// answer handled in OnTypeEvent shows them again.
		ListCollection data = mModel.GetAbsorbTactics(cur.tid);
		ShowListPopup(data);
		gameObject.SetActive(false);
		mCatalog.SetActive(false);
	}

	private void OnUpdateFragment(object data)
	{
		if ( mDataProvider == null )
		{
			return;
		}

		TacticsFragmentValue fragment = data as TacticsFragmentValue;
		// The fragment is looked up again by etid, and the model's own item is what gets removed
		// from the list or updated in it.
		TacticsFragmentValue item = mModel.GetFragmentByTID(fragment.etid);
		// 数量为0
		if ( item != null && item.num == 0 )
		{
			mDataProvider.Remove(item);
		}
		else
		{
			mDataProvider.UpdateItem(item);
		}
	}

	private void OnStrengthenSucceed(object data)
	{
		ASObject value = data as ASObject;
		// Both keys are optional. A popup appears only for a positive gain, and both popups can
		// show together.
		if ( value.ContainsKey("exp") && (int)value["exp"] > 0 )
		{
			LabelPopup.Show("获得经验+" + value["exp"], transform);
		}
		if ( value.ContainsKey("level") && (int)value["level"] > 0 )
		{
			LabelPopup.Show("阵法等级+" + value["level"], transform);
		}

		UIAnimation anima1 = EffectManager.Show("Mirror", string.Empty, mIconRender1.transform);
		anima1.destroyOnFinish = true;
		anima1.loop = false;
		anima1.depth = 10;
		anima1.width = 128;
		anima1.height = 128;
		anima1.framerate = 7;
		anima1.Play();

		UIAnimation anima2 = EffectManager.Show("DaoHengFood", string.Empty, transform);
		anima2.transform.localPosition = new Vector3(0f, -74f, 0f);
		anima2.destroyOnFinish = true;
		anima2.loop = false;
		anima2.depth = 10;
		anima2.width = 320;
		anima2.height = 250;
		anima2.framerate = 8;
		anima2.Play();

		// The effects start first, then UpdateLevel refreshes the level, bar and bonus list, and
		// scrolls the list on a level gain.
		UpdateLevel();
	}

	private void OnAbsorbSucceed(object data)
	{
		// Clears the absorption preview but leaves the absorption view open, then reuses the
		// strengthen success path for the popups, effects and redraw.
		mIconRender2.gameObject.SetActive(false);
		mExpProgressLight.gameObject.SetActive(false);
		mLevelTween.enabled = false;
		mLevel.alpha = 1.0f;
		mCost.text = "0";
		OnStrengthenSucceed(data);
	}

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
