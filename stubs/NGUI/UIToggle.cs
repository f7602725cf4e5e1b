// Stand-in for the NGUI widget library: UIToggle, a checkbox or tab; toggles of one group are exclusive.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour, IShowable
{
    private static List<UIToggle> mList = new List<UIToggle>();

    /// <summary>
    /// The toggle whose onChange list is running, else null.
    /// </summary>
    public static UIToggle current;

    /// <summary>
    /// Toggles sharing a group other than 0 are exclusive: turning one on turns the others off,
    /// and clicking the one that is on leaves it on.
    /// </summary>
    public int group;

    /// <summary>
    /// The value the toggle takes when it starts.
    /// </summary>
    public bool startsActive;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;
    private bool mStarted;

    /// <summary>
    /// Before the toggle starts this only sets startsActive; after, a change fires onChange.
    /// </summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value)
            {
                Set(value);
            }
        }
    }

    protected virtual void OnEnable()
    {
        mList.Add(this);
    }

    protected virtual void OnDisable()
    {
        mList.Remove(this);
    }

    /// <summary>
    /// Applies startsActive through Set, so that onChange hears the first value.
    /// </summary>
    protected virtual void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    protected virtual void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    private void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            for (int i = 0; i < mList.Count; ++i)
            {
                UIToggle other = mList[i];
                if (other != this && other.group == group)
                {
                    other.Set(false);
                }
            }
        }
        mIsActive = state;
        UIToggle previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }

    public string Show()
    {
        return "toggle " + (value ? "on" : "off");
    }
}
