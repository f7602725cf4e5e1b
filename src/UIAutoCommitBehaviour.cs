using UnityEngine;

/// <summary>
/// A view that commits its data when it starts and again at the end of each frame in which
/// InvalidNow was called.
/// </summary>
public class UIAutoCommitBehaviour : MonoBehaviour
{
    protected object mData;
    private bool mIsStart;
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
        mInvalid = false;
        CommitData();
    }

    public void InvalidNow()
    {
        mInvalid = true;
    }

    private void LateUpdate()
    {
        if (mIsStart && mInvalid)
        {
            mInvalid = false;
            CommitData();
        }
    }

    protected virtual void CommitData()
    {
    }
}
