using UnityEngine;

/// <summary>
/// A row of a list (or any view of one value): Data is committed once the row has started and again at
/// the end of each frame in which it was invalidated; the row raises its events through eventHandler.
/// </summary>
public class UIItemRenderer : MonoBehaviour
{
    public TypeEventHandler eventHandler;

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

    /// <summary>
    /// Commits the data again at the end of this frame (or at Start if the row has not started).
    /// </summary>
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

    /// <summary>
    /// Shows mData; the rows override it.
    /// </summary>
    protected virtual void CommitData()
    {
    }
}
