// Stand-in for the NGUI widget library: UIGrid, which places its children in rows or columns of fixed cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnReposition();

    /// <summary>
    /// Horizontal fills rows left to right, Vertical fills columns top to bottom.
    /// </summary>
    public Arrangement arrangement = Arrangement.Horizontal;

    /// <summary>
    /// Cells per row (or column); 0 puts every child on one line.
    /// </summary>
    public int maxPerLine;

    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>
    /// Inactive children take no cell.
    /// </summary>
    public bool hideInactive = true;

    /// <summary>
    /// Called after each Reposition.
    /// </summary>
    public OnReposition onReposition;

    private bool mReposition;

    /// <summary>
    /// Asks for a Reposition in the grid's next Update.
    /// </summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
            }
        }
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }

    /// <summary>
    /// The children that take a cell, in child order.
    /// </summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    /// <summary>
    /// Takes the child out of the grid (it is detached) and places the others again.
    /// </summary>
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform)
        {
            return false;
        }
        t.parent = null;
        Reposition();
        return true;
    }

    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            }
            else
            {
                t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
            }
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
