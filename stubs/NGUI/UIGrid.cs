// Stand-in for the NGUI widget library: UIGrid, which places its active children in a row of fixed cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public float cellWidth = 200f;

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
    /// The children that take a cell (the active ones), in child order.
    /// </summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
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
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
