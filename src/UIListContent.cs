using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list view: one ItemRenderer copy per item of DataProvider, made at the end of the frame in which
/// either changed, as children of the list's UIGrid (on its object or a child) or else of the list
/// itself, itemSize apart downward. Each row gets its item as Data, and the events of the rows reach
/// eventHandler.
/// </summary>
public class UIListContent : MonoBehaviour
{
    private const float ANIMATE_DURATION = 0.3f;

    public TypeEventHandler eventHandler;

    /// <summary>
    /// The height of a row.
    /// </summary>
    public int itemSize = 100;

    protected readonly List<GameObject> mRows = new List<GameObject>();

    private GameObject mItemRenderer;
    private ListCollection mDataProvider;
    private bool mInvalid;
    private int mAnimate;

    public GameObject ItemRenderer
    {
        get { return mItemRenderer; }
        set
        {
            if (value != mItemRenderer)
            {
                RemoveRows(0);
            }
            mItemRenderer = value;
            mInvalid = true;
        }
    }

    /// <summary>
    /// Null shows no rows.
    /// </summary>
    public ListCollection DataProvider
    {
        get { return mDataProvider; }
        set
        {
            if (mDataProvider != null)
            {
                mDataProvider.Changed -= OnChanged;
                mDataProvider.ItemUpdated -= OnItemUpdated;
            }
            mDataProvider = value;
            if (mDataProvider != null)
            {
                mDataProvider.Changed += OnChanged;
                mDataProvider.ItemUpdated += OnItemUpdated;
            }
            mInvalid = true;
        }
    }

    /// <summary>
    /// How many rows the view shows at once (a setting of the screen); every item still gets its own row.
    /// </summary>
    public int childrenCount;

    /// <summary>
    /// Renders the list again at the end of the frame with the rows sliding into their places:
    /// direction 1 from the right, 2 from below.
    /// </summary>
    public void InvalidAnimateNow(int direction)
    {
        mAnimate = direction;
        mInvalid = true;
    }

    private void LateUpdate()
    {
        if (mInvalid)
        {
            Render();
        }
    }

    private void OnDestroy()
    {
        DataProvider = null;
    }

    private void Render()
    {
        mInvalid = false;
        int count = mDataProvider == null || mItemRenderer == null ? 0 : mDataProvider.Count;
        RemoveRows(count);
        Transform container = Container();
        for (int i = mRows.Count; i < count; i++)
        {
            GameObject row = Instantiate(mItemRenderer) as GameObject;
            row.name = "Item" + i;
            row.transform.SetParent(container, false);
            mRows.Add(row);
        }
        for (int i = 0; i < count; i++)
        {
            foreach (UIItemRenderer renderer in mRows[i].GetComponents<UIItemRenderer>())
            {
                SetCommitHandler(renderer);
                renderer.eventHandler = OnItemEvent;
                renderer.Data = mDataProvider[i];
            }
        }
        Layout();
        if (mAnimate != 0)
        {
            Animate();
        }
    }

    /// <summary>
    /// An adaptive row (UIAdaptiveItemRenderer) reports each commit through its commitHandler, which
    /// must be set before its data arrives.
    /// </summary>
    private void SetCommitHandler(UIItemRenderer renderer)
    {
        UIAdaptiveItemRenderer adaptive = renderer as UIAdaptiveItemRenderer;
        if (adaptive != null)
        {
            adaptive.commitHandler = OnItemCommit;
        }
    }

    private void RemoveRows(int count)
    {
        while (mRows.Count > count)
        {
            GameObject row = mRows[mRows.Count - 1];
            mRows.RemoveAt(mRows.Count - 1);
            if (row != null)
            {
                row.SetActive(false);
                Destroy(row);
            }
        }
    }

    private Transform Container()
    {
        UIGrid grid = Grid();
        return grid == null ? transform : grid.transform;
    }

    /// <summary>
    /// The UIGrid on the list's object or on one of its children, else null.
    /// </summary>
    protected UIGrid Grid()
    {
        foreach (UIGrid grid in GetComponents<UIGrid>())
        {
            return grid;
        }
        foreach (Transform child in transform)
        {
            foreach (UIGrid grid in child.GetComponents<UIGrid>())
            {
                return grid;
            }
        }
        return null;
    }

    /// <summary>
    /// Places the rows: the grid places them, else they stand itemSize apart downward.
    /// </summary>
    protected virtual void Layout()
    {
        UIGrid grid = Grid();
        if (grid != null)
        {
            grid.Reposition();
            return;
        }
        for (int i = 0; i < mRows.Count; i++)
        {
            mRows[i].transform.localPosition = new Vector3(0f, -itemSize * i, 0f);
        }
    }

    private void Animate()
    {
        Vector3 offset = mAnimate == 1 ? new Vector3(itemSize, 0f, 0f) : new Vector3(0f, -itemSize, 0f);
        mAnimate = 0;
        foreach (GameObject row in mRows)
        {
            Vector3 place = row.transform.localPosition;
            row.transform.localPosition = place + offset;
            TweenPosition.Begin(row, ANIMATE_DURATION, place);
        }
    }

    /// <summary>
    /// A row's event, handed to the screen.
    /// </summary>
    private void OnItemEvent(string type, object data)
    {
        if (eventHandler != null)
        {
            eventHandler(type, data);
        }
    }

    /// <summary>
    /// An adaptive row committed (and may have changed size): the rows are placed again.
    /// </summary>
    private void OnItemCommit(string type, object data)
    {
        Layout();
    }

    private void OnChanged()
    {
        mInvalid = true;
    }

    private void OnItemUpdated(object item)
    {
        foreach (GameObject row in mRows)
        {
            foreach (UIItemRenderer renderer in row.GetComponents<UIItemRenderer>())
            {
                if (Equals(renderer.Data, item))
                {
                    renderer.InvalidNow();
                }
            }
        }
    }
}
