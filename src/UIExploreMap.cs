/*
 * Animates the exploration scene. Two background sprites scroll left while the owner figure walks,
 * and story and battle events are played with the owner, a reused enemy figure, a chest sprite and
 * a hit effect. mIsPause gates the scrolling: Walk and Stand change it and reset the figures,
 * while Story and Battle pause it and start a scripted sequence. A battle runs as a chain of tween
 * callbacks: Move, DoBattle, MoveCenter, Animate, MoveBack and DoBattle again, repeating until
 * nexttime drops below 5 and one side dies.
 */
using System;
using UnityEngine;

public class UIExploreMap : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mPart1 = UnityHelper.GetSprite(base.transform, "Part1");
		this.mPart2 = UnityHelper.GetSprite(base.transform, "Part2");
		this.mChest = UnityHelper.GetSprite(base.transform, "Chest");
		// The enemy figure is created once, hidden, and gets hero data only when Battle runs. The
		// owner uses the user's hero with type 1.
		this.mEnemy = this.CreateBody(null, new Vector3(150f, 0f, 0f), 0);
		this.mEnemy.gameObject.SetActive(false);
		this.mOwner = this.CreateBody(XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id), Vector3.zero, 1);
		// mIsPause starts true, so the owner walks here only if Walk was called before Start.
		if (!this.mIsPause)
		{
			this.mOwner.Walk(8f, 0.4f);
		}
		base.Start();
		base.enabled = true;
	}

	private void Update()
	{
		if (this.mIsStart && !this.mIsPause)
		{
			// At 50 units per second, the first part wraps back to 0 once it has moved a full
			// width, and the second part is always placed one width to its right. Example: with
			// width 800, x at -799 moves on to -801 and is then reset to 0.
			float distance = SPEED * Time.deltaTime;
			Vector3 localPosition = this.mPart1.transform.localPosition;
			localPosition.x -= distance;
			if (localPosition.x <= -this.mPart1.width)
			{
				localPosition.x = 0f;
			}
			this.mPart1.transform.localPosition = localPosition;
			localPosition.x += this.mPart1.width;
			this.mPart2.transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Instantiates the shared hero prefab under the map at the given position. Type is assigned
	/// before Data because the figure's CommitData reads mType.
	/// </summary>
	private UIExploreHeroRender CreateBody(XmlHero data, Vector3 position, int type)
	{
		GameObject prefab = AssetManager.LoadAtModule("ExploreHeroRender", "Explore");
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = position;
		UIExploreHeroRender hero = gameObject.GetComponent<UIExploreHeroRender>();
		hero.Type = type;
		hero.Data = data;
		return hero;
	}

	/// <summary>
	/// Animate creates the hit effect once, and with destroyOnFinish off it is reused for every
	/// exchange of blows.
	/// </summary>
	private UIAnimation CreateAnimation()
	{
		string effectPath = AssetURI.GetEffectPath("130112");
		GameObject prefab = AssetManager.Load(effectPath);
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		UIAnimation animation = gameObject.GetComponent<UIAnimation>();
		animation.depth = 20;
		animation.destroyOnFinish = false;
		return animation;
	}

	/// <summary>
	/// Plays a one-off death animation from the TowerDead atlas at the hero's x, at y -20, while
	/// the hero fades out over one second. The animation destroys itself when done and calls
	/// onFinish.
	/// </summary>
	private void HeroDead(UIExploreHeroRender hero, EventDelegate.Callback onFinish = null)
	{
		Vector3 localPosition = hero.transform.localPosition;
		localPosition.y = -20f;
		string effectsPath = AssetURI.GetUIEffectsPath("TowerDead");
		UIAtlas atlas = AssetManager.Load<UIAtlas>(effectsPath);
		GameObject gameObject = new GameObject();
		gameObject.layer = LayerMask.NameToLayer("Module");
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		gameObject.transform.localPosition = localPosition;
		gameObject.name = "Animation";
		UISprite sprite = gameObject.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.depth = 10;
		sprite.width = 382;
		sprite.height = 382;
		UIAnimation deadAnimation = gameObject.AddComponent<UIAnimation>();
		deadAnimation.loop = false;
		deadAnimation.framerate = 9;
		deadAnimation.destroyOnFinish = true;
		deadAnimation.onFinished = onFinish;
		deadAnimation.Play();
		hero.FadeOut(1f);
	}

	/// <summary>
	/// Owner and enemy meet at -50 and 50, and the enemy's arrival triggers Animate.
	/// </summary>
	private void MoveCenter()
	{
		Vector3 position = new Vector3(-50f, 0f, 0f);
		this.mOwner.Move(position, 0.2f, null);
		position.x = -position.x;
		this.mEnemy.Move(position, 0.2f, new EventDelegate.Callback(this.Animate));
	}

	/// <summary>
	/// Both retreat to -150 and 150, and the owner's arrival calls DoBattle, which decides whether
	/// to fight again.
	/// </summary>
	private void MoveBack()
	{
		Vector3 position = new Vector3(-150f, 0f, 0f);
		this.mAnimation.gameObject.SetActive(false);
		this.mOwner.Move(position, 0.2f, new EventDelegate.Callback(this.DoBattle));
		position.x = -position.x;
		this.mEnemy.Move(position, 0.2f, null);
	}

	private void Animate()
	{
		if (this.mAnimation == null)
		{
			this.mAnimation = this.CreateAnimation();
		}
		this.mOwner.Shake(0.25f);
		this.mEnemy.Shake(0.25f);
		this.mAnimation.gameObject.SetActive(true);
		this.mAnimation.ResetToBeginning();
		this.mAnimation.onFinished = new EventDelegate.Callback(this.MoveBack);
	}

	private void DoBattle()
	{
		// The loop reads nexttime from the stored mArea each round, so it ends only when that
		// object's nexttime drops below 5. Until then, the figures meet again after a one-second
		// delay. At the end, win 1 kills the enemy and fades in the chest at its spot, and any
		// other value kills the owner.
		if (this.mArea.nexttime < 5f)
		{
			if (this.mEvent.win == 1)
			{
				this.HeroDead(this.mEnemy, delegate
				{
					this.mChest.transform.localPosition = new Vector3(150f, -23f, 0f);
					this.mChest.gameObject.SetActive(true);
					this.mChest.alpha = 0f;
					TweenAlpha.Begin(this.mChest.gameObject, 1f, 1f);
				});
			}
			else
			{
				this.HeroDead(this.mOwner, null);
			}
		}
		else
		{
			UIDelayCall.Begin(base.gameObject, 1f, new EventDelegate.Callback(this.MoveCenter));
		}
	}

	/// <summary>
	/// Does nothing if the map is already walking. Before Start it only clears mIsPause. After
	/// Start it also hides the chest and the enemy, fades the owner back in if it was hidden or off
	/// centre, and restarts its bob.
	/// </summary>
	public void Walk()
	{
		if (!this.mIsPause)
		{
			return;
		}
		this.mIsPause = false;
		if (!this.mIsStart)
		{
			return;
		}
		if (this.mChest.gameObject.activeSelf)
		{
			this.mChest.gameObject.SetActive(false);
		}
		if (this.mEnemy.gameObject.activeSelf)
		{
			this.mEnemy.gameObject.SetActive(false);
		}
		if (!this.mOwner.gameObject.activeSelf || this.mOwner.transform.localPosition.x != 0f)
		{
			this.mOwner.FadeIn(1f);
		}
		this.mOwner.transform.localPosition = Vector3.zero;
		this.mOwner.Walk(8f, 0.4f);
	}

	/// <summary>
	/// Makes the same reset as Walk but leaves the scene paused, and unlike Walk it runs even when
	/// the map is already paused.
	/// </summary>
	public void Stand()
	{
		this.mIsPause = true;
		if (!this.mIsStart)
		{
			return;
		}
		if (this.mChest.gameObject.activeSelf)
		{
			this.mChest.gameObject.SetActive(false);
		}
		if (this.mEnemy.gameObject.activeSelf)
		{
			this.mEnemy.gameObject.SetActive(false);
		}
		if (!this.mOwner.gameObject.activeSelf || this.mOwner.transform.localPosition.x != 0f)
		{
			this.mOwner.FadeIn(1f);
		}
		this.mOwner.transform.localPosition = Vector3.zero;
		this.mOwner.Stand();
	}

	public void Story(ExploreAreaValue value)
	{
		// The chest appears 3 seconds before nexttime: nexttime 10 waits 7 seconds, and nexttime 3
		// or less skips the story entirely.
		int delay = value.nexttime - 3;
		if (delay <= 0)
		{
			return;
		}
		UIDelayCall.Begin(base.gameObject, delay, delegate
		{
			this.mIsPause = true;
			this.mOwner.Stand();
			this.mOwner.FadeOut(1f);
			this.mChest.transform.localPosition = new Vector3(0f, -23f, 0f);
			this.mChest.gameObject.SetActive(true);
			this.mChest.alpha = 0f;
			TweenAlpha.Begin(this.mChest.gameObject, 2f, 1f);
		});
	}

	public void Battle(ExploreAreaValue area, ExploreEventValue e)
	{
		// A battle is not started with fewer than 5 seconds left, the same threshold at which
		// DoBattle ends one.
		if (area.nexttime < 5f)
		{
			return;
		}
		XmlExploreCase xmlExploreCase = XmlModel.Get<XmlExploreCase>(e.event_id);
		if (xmlExploreCase == null)
		{
			return;
		}
		this.mArea = area;
		this.mEvent = e;
		this.mIsPause = true;
		this.mOwner.Stand();
		// The owner steps back to -150 and its arrival begins the DoBattle loop, while the enemy
		// fades in where it stands.
		this.mOwner.Move(new Vector3(-150f, 0f, 0f), 0.5f, new EventDelegate.Callback(this.DoBattle));
		XmlHero data;
		// A hero_id of 0 builds a temporary XmlHero from the case's boss_img and quality, so the
		// enemy figure shows that body.
		if (e.hero_id == 0)
		{
			data = new XmlHero();
			data.body_img = xmlExploreCase.boss_img;
			data.quality = xmlExploreCase.quality;
		}
		else
		{
			data = XmlModel.Get<XmlHero>(e.hero_id);
		}
		this.mEnemy.Data = data;
		this.mEnemy.FadeIn(0.5f);
	}

	private const float SPEED = 50f;

	private UISprite mPart1;

	private UISprite mPart2;

	private UISprite mChest;

	private TweenPosition mTween;

	private UIExploreHeroRender mOwner;

	private UIExploreHeroRender mEnemy;

	private UIAnimation mAnimation;

	private ExploreAreaValue mArea;

	private ExploreEventValue mEvent;

	/// <summary>
	/// Starts paused, so the background stays still until Walk is called.
	/// </summary>
	private bool mIsPause = true;
}
