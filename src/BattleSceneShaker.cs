using UnityEngine;

/// <summary>
/// Shakes the battle scene: for the given time the object jumps up and down by a few units about where
/// it stood, one way each frame, then stands there again.
/// </summary>
public class BattleSceneShaker : MonoBehaviour
{
    public enum Type
    {
        Vertical,
    }

    private const float Amplitude = 6f;

    private Vector3 mOrigin;
    private float mTime;
    private float mSign = 1f;

    /// <summary>
    /// Idle until Shake, so the first frame does not move the object to the origin it has not taken yet.
    /// </summary>
    private void Awake()
    {
        enabled = false;
    }

    public void Shake(float time, Type type)
    {
        if (mTime <= 0f)
        {
            mOrigin = transform.localPosition;
        }
        mTime = time;
        enabled = true;
    }

    private void Update()
    {
        mTime -= Time.deltaTime;
        if (mTime > 0f)
        {
            mSign = -mSign;
            transform.localPosition = mOrigin + new Vector3(0f, Amplitude * mSign, 0f);
        }
        else
        {
            mTime = 0f;
            transform.localPosition = mOrigin;
            enabled = false;
        }
    }
}
