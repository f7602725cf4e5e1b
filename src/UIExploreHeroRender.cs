/*
 * Drives one hero figure on the exploration map. CommitData loads its body texture, and the map
 * calls Walk, Stand, Move, FadeIn, FadeOut and Shake to animate it with NGUI tweens. For shaking,
 * Shake stores the position and enables the component. Update then jitters x every 0.05 seconds,
 * and when the duration runs out it restores that position and disables itself. Move disables the
 * component first, so a running shake stops without restoring the saved position.
 */
using System;
using UnityEngine;

public class UIExploreHeroRender : UIScriptBehaviour
{
	protected override void Start()
	{
		this.GetBlade();
		this.mBody = UnityHelper.Get<UITexture>(base.transform, "Body");
		base.Start();
	}

	protected override void CommitData()
	{
		XmlHero xmlHero = this.mData as XmlHero;
		if (xmlHero != null)
		{
			string heroPath = AssetURI.GetHeroPath(xmlHero.body_img);
			this.mBody.mainTexture = AssetManager.Load<Texture>(heroPath);
			Vector3 localScale = new Vector3(0.45f, 0.45f, 1f);
			// The scale is 0.45 throughout; with mType 1 and gender 1 the x scale becomes -0.45,
			// which mirrors the body.
			if (this.mType == 1 && xmlHero.gender == 1)
			{
				localScale.x = -localScale.x;
			}
			this.mBody.transform.localScale = localScale;
		}
	}

	private void GetBlade()
	{
		if (this.mBlade == null)
		{
			this.mBlade = UnityHelper.GetObject(base.transform, "Blade");
		}
	}

	private void Update()
	{
		this.mShakeTime += Time.deltaTime;
		this.mShakeDuration -= Time.deltaTime;
		if (this.mShakeTime >= 0.05f && this.mShakeDuration > 0f)
		{
			// Subtracting instead of zeroing keeps the 0.05 s cadence when a frame overshoots.
			// Each offset is random and its sign flips every step, so the figure drifts until the
			// end of the shake restores mPosition.
			this.mShakeTime -= 0.05f;
			Vector3 localPosition = base.transform.localPosition;
			int offset = NGUITools.RandomRange(2, 5);
			offset *= this.mShakeDirection;
			this.mShakeDirection *= -1;
			localPosition.x += offset;
			base.transform.localPosition = localPosition;
		}
		else if (this.mShakeDuration < 0f)
		{
			base.transform.localPosition = this.mPosition;
			base.enabled = false;
		}
	}

	public int Type
	{
		set
		{
			this.mType = value;
		}
	}

	public void Walk(float offset, float duration)
	{
		this.GetBlade();
		// A Walk while the previous walk tween is still enabled is ignored, so repeated calls do
		// not stack bobbing tweens.
		if (this.mTween != null && this.mTween.enabled)
		{
			return;
		}
		Vector3 localPosition = base.transform.localPosition;
		localPosition.y += offset;
		this.mBlade.SetActive(true);
		// PingPong bobs the figure between its current height and offset above it until Stand
		// disables the tween.
		this.mTween = TweenPosition.Begin(base.gameObject, duration, localPosition);
		this.mTween.method = UITweener.Method.EaseInOut;
		this.mTween.style = UITweener.Style.PingPong;
	}

	/// <summary>
	/// Stops the tween of an earlier Walk; before any Walk there is none, since mTween is only
	/// created there.
	/// </summary>
	public void Stand()
	{
		this.mBlade.SetActive(false);
		if (this.mTween != null)
		{
			this.mTween.enabled = false;
		}
	}

	public void FadeOut(float duration)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(base.gameObject, duration, 0f);
		tweenAlpha.from = 1f;
		// The handler is added as one-shot and deactivates the object once the alpha reaches 0.
		EventDelegate.Add(tweenAlpha.onFinished, delegate
		{
			base.gameObject.SetActive(false);
		}, true);
	}

	public void FadeIn(float duration)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(base.gameObject, duration, 1f);
		tweenAlpha.from = 0f;
		// Alpha is set to start from 0 before the object is activated, so a hidden figure appears
		// by fading in.
		base.gameObject.SetActive(true);
	}

	public void Move(Vector3 position, float duration, EventDelegate.Callback onFinish = null)
	{
		if (base.enabled)
		{
			base.enabled = false;
		}
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, duration, position);
		tweenPosition.method = UITweener.Method.EaseOut;
		if (onFinish != null)
		{
			EventDelegate.Add(tweenPosition.onFinished, onFinish, true);
		}
	}

	public void Shake(float duration)
	{
		// The current position is the rest point that Update returns to when the shake ends.
		this.mPosition = base.transform.localPosition;
		this.mShakeDuration = duration;
		base.enabled = true;
	}

	private UITexture mBody;

	private GameObject mBlade;

	private int mType;

	private UITweener mTween;

	private Vector3 mPosition;

	private float mShakeTime;

	private float mShakeDuration;

	/// <summary>
	/// Sign of the next shake offset, flipped on every step.
	/// </summary>
	private int mShakeDirection = 1;
}
