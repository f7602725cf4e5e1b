// Stand-in for the NGUI widget library: UICenterOnChild, which springs the panel to the child nearest its centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;

    /// <summary>
    /// Called with the centred child each time the content is centred.
    /// </summary>
    public OnCenterCallback onCenter;

    private GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    protected virtual void Start()
    {
        Recenter();
    }

    /// <summary>
    /// Finds the active child nearest the panel's centre, springs the panel so that it sits in the
    /// centre, and reports it through onCenter.
    /// </summary>
    private void Recenter()
    {
        UIPanel panel = UIWrapContent.FindPanel(transform);
        mCenteredObject = null;
        if (panel != null)
        {
            Vector3 center = UIWrapContent.PanelCenter(panel, transform);
            Transform closest = null;
            float best = float.MaxValue;
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform t = transform.GetChild(i);
                if (!t.gameObject.activeSelf)
                {
                    continue;
                }
                Vector3 d = t.localPosition - center;
                float distance = d.x * d.x + d.y * d.y;
                if (distance < best)
                {
                    best = distance;
                    closest = t;
                }
            }
            if (closest != null)
            {
                mCenteredObject = closest.gameObject;
                Vector3 offset = closest.localPosition - center;
                offset.z = 0f;
                SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength);
            }
        }
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }
}
