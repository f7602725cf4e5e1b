using UnityEngine;

/// <summary>
/// A list laid out in tiles of itemSize: left to right as many as the clipping panel above is wide,
/// then the next line below.
/// </summary>
public class UIListLayoutTiled : UIListLayout
{
    protected override void Layout()
    {
        int columns = Mathf.Max(1, (int)(PanelWidth() / itemSize));
        for (int i = 0; i < mRows.Count; i++)
        {
            mRows[i].transform.localPosition = new Vector3(itemSize * (i % columns), -itemSize * (i / columns), 0f);
        }
    }

    /// <summary>
    /// The clip width of the nearest UIPanel above the list, or one tile when there is none.
    /// </summary>
    private float PanelWidth()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            foreach (UIPanel panel in t.GetComponents<UIPanel>())
            {
                return panel.baseClipRegion.z;
            }
        }
        return itemSize;
    }
}
