// Stand-in for the NGUI widget library: SpringPanel, which springs a panel to a position over the following frames.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;

    /// <summary>
    /// Called once the panel has reached the target.
    /// </summary>
    public OnFinished onFinished;

    private UIPanel mPanel;

    /// <summary>
    /// Starts (or retargets) the spring on the object; onFinished is cleared.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.mPanel = go.GetComponent<UIPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    /// <summary>
    /// Each millisecond covers strength thousandths of the distance left. The clip offset moves
    /// the other way, so the content stays where it is inside the panel.
    /// </summary>
    protected virtual void Update()
    {
        float delta = Time.deltaTime;
        if (delta > 1f)
        {
            delta = 1f;
        }
        int ms = (int)Math.Round(delta * 1000f);
        float step = 1f - (float)Math.Pow(1f - 0.001f * strength, ms);

        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * step;
        Vector3 left = target - after;
        bool finished = false;
        if (left.x * left.x + left.y * left.y + left.z * left.z < 0.01f)
        {
            after = target;
            finished = true;
        }
        transform.localPosition = after;

        if (mPanel != null)
        {
            Vector2 offset = mPanel.clipOffset;
            offset.x -= after.x - before.x;
            offset.y -= after.y - before.y;
            mPanel.clipOffset = offset;
        }

        if (finished)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
