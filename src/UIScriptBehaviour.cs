using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen or part of one showing mData. Start commits the data and disables the behaviour, so a
/// subclass's own Update runs only once it enables itself; commits do not need it enabled: an
/// invalidated behaviour commits at the end of the frame once it has started and is active.
/// </summary>
public class UIScriptBehaviour : MonoBehaviour
{
    private static readonly List<UIScriptBehaviour> mInvalidList = new List<UIScriptBehaviour>();
    private static GameObject mCommitter;

    protected object mData;
    protected bool mIsStart;

    private bool mInvalid;

    public virtual object Data
    {
        get { return mData; }
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    protected virtual void Start()
    {
        mIsStart = true;
        enabled = false;
        Validate();
    }

    /// <summary>
    /// Commits the data at the end of this frame, or when the behaviour has started and is active.
    /// </summary>
    public void InvalidNow()
    {
        mInvalid = true;
        if (!mInvalidList.Contains(this))
        {
            mInvalidList.Add(this);
        }
        if (mCommitter == null)
        {
            mCommitter = new GameObject("UIScriptBehaviour");
            DontDestroyOnLoad(mCommitter);
            mCommitter.AddComponent<Committer>();
        }
    }

    /// <summary>
    /// Commits the data now.
    /// </summary>
    public void Validate()
    {
        mInvalid = false;
        CommitData();
    }

    protected virtual void CommitData()
    {
    }

    private static void CommitInvalid()
    {
        UIScriptBehaviour[] list = mInvalidList.ToArray();
        mInvalidList.Clear();
        foreach (UIScriptBehaviour behaviour in list)
        {
            if (behaviour == null || !behaviour.mInvalid)
            {
                continue;
            }
            if (behaviour.mIsStart && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Validate();
            }
            else
            {
                mInvalidList.Add(behaviour);
            }
        }
    }

    /// <summary>
    /// The hidden object whose LateUpdate commits the invalidated behaviours.
    /// </summary>
    private class Committer : MonoBehaviour
    {
        private void LateUpdate()
        {
            CommitInvalid();
        }
    }
}
