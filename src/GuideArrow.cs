/*
 * Shows a guide arrow that sits at a start point, turns its sprite to face a target and bobs back
 * and forth along that line. Show and Hide only store state and call InvalidNow. CommitData then
 * applies that state, either starting the tween or disabling the current one.
 */
using UnityEngine;

public class GuideArrow : UIAutoCommitBehaviour
{
	private const int OFFSET = 50;

	private const float DURATION = 0.5f;

	private UISprite mArrow;

	private Vector3 mStart;

	private Vector3 mTarget;

	private TweenPosition mTween;

	private bool mActive;

	protected override void Start()
	{
		mArrow = UnityHelper.GetSprite(transform, "Sprite");
		base.Start();
	}

	protected override void CommitData()
	{
		if (mActive)
		{
			Vector3 normalized = (mTarget - mStart).normalized;
			Vector3 localEulerAngles = mArrow.transform.localEulerAngles;
			localEulerAngles.z = CalculateAngle(normalized);
			mArrow.transform.localEulerAngles = localEulerAngles;
			base.transform.localPosition = mStart;
			// The tween runs from mStart to a point 50 units behind it, away from the target.
			// PingPong makes the arrow swing between the two points.
			mTween = TweenPosition.Begin(base.gameObject, DURATION, mStart - normalized * OFFSET);
			mTween.style = UITweener.Style.PingPong;
		}
		else if (mTween != null)
		{
			mTween.enabled = false;
			mTween = null;
		}
	}

	/// <summary>
	/// Returns degrees from the +x axis in the range (-180, 180]. Atan alone only covers (-90, 90),
	/// so left-side directions are shifted by 180. For example, (-0.707, -0.707) gives atan(1) =
	/// 45, then 45 - 180 = -135.
	/// </summary>
	private float CalculateAngle(Vector3 direction)
	{
		if (direction.x == 0f)
		{
			return direction.y > 0f ? 90f : -90f;
		}
		if (direction.y == 0f)
		{
			return direction.x > 0f ? 0 : 180;
		}
		float angle = Mathf.Atan(direction.y / direction.x) * 180f / Mathf.PI;
		if (direction.x < 0f && direction.y < 0f)
		{
			return angle - 180f;
		}
		if (direction.x < 0f && direction.y > 0f)
		{
			return angle + 180f;
		}
		return angle;
	}

	public void Show(Vector3 start, Vector3 target)
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		mStart = start;
		mTarget = target;
		mActive = true;
		InvalidNow();
	}

	public void Show(Rect rt, Vector3 direction, float distance)
	{
		direction.Normalize();
		Vector3 corner = new Vector3(rt.x, rt.y, 0f);
		// The start sits distance units before the rect's x,y corner, against the direction. So
		// the arrow points along direction into that corner.
		Vector3 start = corner - direction * distance;
		Show(start, corner);
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
		mActive = false;
		InvalidNow();
	}
}
