// Stand-in for the NGUI widget library: TweenRotation, which turns the object through Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>
    /// The angles themselves are tweened, so 0 to 360 is one whole turn.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localEulerAngles = from * (1f - factor) + to * factor;
    }
}
