// Stand-in for the NGUI widget library: TweenAlpha, which fades the widget or panel on the object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect mRect;
    private bool mCached;
    private float mAlpha = 1f;

    /// <summary>
    /// Tweens the object from its alpha now to alpha.
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// The alpha of the UIRect on the object; without one the tween keeps the value itself.
    /// </summary>
    private float value
    {
        get
        {
            UIRect rect = Rect();
            return rect != null ? rect.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIRect rect = Rect();
            if (rect != null)
            {
                rect.alpha = value;
            }
        }
    }

    private UIRect Rect()
    {
        if (!mCached)
        {
            mCached = true;
            mRect = GetComponent<UIRect>();
        }
        return mRect;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }
}
