using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open popups. A popup goes under the one "Popups" root object, or under the parent it is
/// given; closing the others closes the popups that share its parent.
/// </summary>
public class PopupManager
{
    private static readonly List<GameObject> mPopups = new List<GameObject>();
    private static GameObject mRoot;

    public static void AddPopup(GameObject popup, bool modal, bool closeOthers)
    {
        AddPopup(popup, modal, closeOthers, null);
    }

    /// <summary>
    /// Nothing is drawn here and clicks name their object, so a modal popup is kept like any other.
    /// </summary>
    public static void AddPopup(GameObject popup, bool modal, bool closeOthers, Transform parent)
    {
        if (parent == null)
        {
            parent = GetRoot();
        }
        mPopups.RemoveAll(p => p == null || p == popup);
        if (closeOthers)
        {
            foreach (GameObject other in mPopups.ToArray())
            {
                if (other.transform.parent == parent)
                {
                    RemovePopup(other, true);
                }
            }
        }
        popup.transform.SetParent(parent, false);
        popup.transform.localPosition = Vector3.zero;
        popup.SetActive(true);
        mPopups.Add(popup);
    }

    public static void RemovePopup(GameObject popup, bool destroy)
    {
        mPopups.Remove(popup);
        if (popup == null)
        {
            return;
        }
        if (destroy)
        {
            Object.Destroy(popup);
        }
        else
        {
            popup.SetActive(false);
        }
    }

    private static Transform GetRoot()
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("Popups");
            Object.DontDestroyOnLoad(mRoot);
        }
        return mRoot.transform;
    }
}
