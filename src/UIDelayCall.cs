using UnityEngine;

/// <summary>
/// Calls back once after a delay of game time, then removes itself; destroying it first cancels the call.
/// </summary>
public class UIDelayCall : MonoBehaviour
{
    private float mTime;
    private EventDelegate.Callback mCallback;

    public static UIDelayCall Begin(GameObject go, float delay, EventDelegate.Callback callback)
    {
        UIDelayCall delayCall = go.AddComponent<UIDelayCall>();
        delayCall.mTime = Time.time + delay;
        delayCall.mCallback = callback;
        return delayCall;
    }

    private void Update()
    {
        if (Time.time < mTime)
        {
            return;
        }
        Destroy(this);
        EventDelegate.Callback callback = mCallback;
        mCallback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
