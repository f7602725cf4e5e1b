// Stand-in for the NGUI widget library: UIScrollView, a panel whose content scrolls (moved by springs, no dragging here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private UIPanel mPanel;
    private bool mStarted;
    private Vector3 mStartPosition;
    private Vector2 mStartOffset;

    /// <summary>
    /// The panel on the scroll view's object.
    /// </summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    protected virtual void Start()
    {
        mStartPosition = transform.localPosition;
        if (panel != null)
        {
            mStartOffset = panel.clipOffset;
        }
        mStarted = true;
    }

    /// <summary>
    /// Scrolls back to where the view was when it started.
    /// </summary>
    public void ResetPosition()
    {
        if (!mStarted)
        {
            return;
        }
        transform.localPosition = mStartPosition;
        if (panel != null)
        {
            panel.clipOffset = mStartOffset;
        }
    }
}
