// Stand-in for the NGUI widget library: UIWrapContent, a few children recycled along an endless horizontal list.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>
    /// Width of one item; children stand itemSize apart.
    /// </summary>
    public int itemSize = 100;

    /// <summary>
    /// Called for a child each time it takes a new place: wrapIndex is the child's number,
    /// realIndex its place in the endless list (x / itemSize, negative to the left).
    /// </summary>
    public OnInitializeItem onInitializeItem;

    private UIPanel mPanel;
    private List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        mPanel = FindPanel(transform);
        SortBasedOnScrollMovement();
        WrapContent();
    }

    protected virtual void Update()
    {
        WrapContent();
    }

    /// <summary>
    /// Lines the children up from x = 0 in their left-to-right order and initializes each.
    /// </summary>
    private void SortBasedOnScrollMovement()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            children.Add(transform.GetChild(i));
        }
        mChildren = children.OrderBy(t => t.localPosition.x).ToList();
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = new Vector3(i * itemSize, 0f, 0f);
            UpdateItem(t, i);
        }
    }

    /// <summary>
    /// A child that has fallen more than half the row's length behind the panel's centre jumps
    /// to the other end and is initialized for its new place.
    /// </summary>
    private void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0)
        {
            return;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        float center = PanelCenter(mPanel, transform).x;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            float distance = pos.x - center;
            if (distance < -extents)
            {
                pos.x += extents * 2f;
                t.localPosition = pos;
                UpdateItem(t, i);
            }
            else if (distance > extents)
            {
                pos.x -= extents * 2f;
                t.localPosition = pos;
                UpdateItem(t, i);
            }
        }
    }

    private void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null)
        {
            int realIndex = (int)Math.Round(item.localPosition.x / itemSize);
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }

    /// <summary>
    /// The nearest UIPanel above the object.
    /// </summary>
    internal static UIPanel FindPanel(Transform t)
    {
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            UIPanel panel = p.GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel;
            }
        }
        return null;
    }

    /// <summary>
    /// The centre of the panel's visible area, in the space of the content t below it.
    /// </summary>
    internal static Vector3 PanelCenter(UIPanel panel, Transform t)
    {
        Vector4 region = panel.baseClipRegion;
        Vector2 offset = panel.clipOffset;
        Vector3 center = new Vector3(region.x + offset.x, region.y + offset.y, 0f);
        for (Transform p = t; p != null && p != panel.transform; p = p.parent)
        {
            center = center - p.localPosition;
        }
        return center;
    }
}
