using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers on the engine's frames: a handler is called each time its interval of game time has passed.
/// A hidden object's Update drives them.
/// </summary>
public class UpdateManager
{
    private static UpdateManager mInstance;

    private List<Timer> mTimers = new List<Timer>();
    private Pump mPump;

    public static UpdateManager GetInstance()
    {
        // The timers live with the hidden object: a new one (after the engine cleared its scene) starts empty.
        if (mInstance == null || mInstance.mPump == null)
        {
            mInstance = new UpdateManager();
            GameObject go = new GameObject("UpdateManager");
            Object.DontDestroyOnLoad(go);
            mInstance.mPump = go.AddComponent<Pump>();
        }
        return mInstance;
    }

    public void AddTimerHandler(VoidEventHandler handler, float interval)
    {
        AddTimerHandler(handler, interval, 0);
    }

    /// <summary>
    /// repeat: how many calls; 0 or less (the callers pass -1) calls until removed.
    /// </summary>
    public void AddTimerHandler(VoidEventHandler handler, float interval, int repeat)
    {
        Timer timer = new Timer();
        timer.Handler = handler;
        timer.Interval = interval;
        timer.Repeat = repeat;
        mTimers.Add(timer);
    }

    /// <summary>
    /// Removes every timer of the handler (an equal delegate, so a new one over the same method matches).
    /// </summary>
    public void RemoveTimerHandler(VoidEventHandler handler)
    {
        mTimers.RemoveAll(t => t.Handler == handler);
    }

    public void DelayCall(VoidEventHandler handler, float delay)
    {
        AddTimerHandler(handler, delay, 1);
    }

    private void Update(float deltaTime)
    {
        foreach (Timer timer in mTimers.ToArray())
        {
            if (!mTimers.Contains(timer))
            {
                continue;
            }
            timer.Elapsed += deltaTime;
            if (timer.Elapsed < timer.Interval)
            {
                continue;
            }
            timer.Elapsed -= timer.Interval;
            if (timer.Repeat > 0 && --timer.Repeat == 0)
            {
                mTimers.Remove(timer);
            }
            timer.Handler();
        }
    }

    private class Timer
    {
        public VoidEventHandler Handler;
        public float Interval;
        public int Repeat;
        public float Elapsed;
    }

    private class Pump : MonoBehaviour
    {
        private void Update()
        {
            mInstance.Update(Time.deltaTime);
        }
    }
}
