// Stand-in for the NGUI widget library: UITweener, the base of the tweens, run on the player's clock.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    /// <summary>
    /// Once stops at the end, Loop starts again from the beginning, PingPong turns back.
    /// </summary>
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;

    /// <summary>
    /// Seconds from the beginning to the end.
    /// </summary>
    public float duration = 1f;

    /// <summary>
    /// Run when a Once tween reaches its end; one-shot entries are dropped after they run.
    /// </summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mDirection = 1f;

    /// <summary>
    /// Adds the T on the object (or takes the one there), sets its duration, makes it a forward
    /// Once tween from the beginning and enables it.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    /// <summary>
    /// Goes back to the beginning of the current direction and applies that value.
    /// </summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected virtual void Update()
    {
        float amountPerDelta = duration > 0f ? 1f / duration : 1000f;
        mFactor += amountPerDelta * mDirection * Time.deltaTime;

        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= (float)Math.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= (float)Math.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>
    /// The handlers run from a copy, so that they can add new handlers (or restart this tween)
    /// without running those now; the handlers that are not one-shot are kept.
    /// </summary>
    private void Finish()
    {
        List<EventDelegate> running = onFinished;
        onFinished = new List<EventDelegate>();
        EventDelegate.Execute(running);
        for (int i = 0; i < running.Count; ++i)
        {
            EventDelegate ed = running[i];
            if (ed != null && !ed.oneShot)
            {
                EventDelegate.Add(onFinished, ed.mCallback, false);
            }
        }
    }

    /// <summary>
    /// Applies the value at the factor (0 the beginning, 1 the end) after easing it.
    /// </summary>
    protected void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - (float)Math.Sin(0.5f * Math.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = (float)Math.Sin(0.5f * Math.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            float pi2 = (float)(Math.PI * 2.0);
            val = val - (float)Math.Sin(val * pi2) / pi2;
        }
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
