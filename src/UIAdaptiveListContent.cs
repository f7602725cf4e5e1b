using UnityEngine;

/// <summary>
/// A list whose rows differ in height: each row stands below the one before by that row's height, the
/// size its UIAutoSize measured (itemSize for a row without one). The rows are placed again whenever
/// an adaptive row commits.
/// </summary>
public class UIAdaptiveListContent : UIListContent
{
    protected override void Layout()
    {
        float y = 0f;
        foreach (GameObject row in mRows)
        {
            row.transform.localPosition = new Vector3(0f, -y, 0f);
            y += RowHeight(row);
        }
    }

    private float RowHeight(GameObject row)
    {
        if (row.GetComponents<UIAutoSize>().Length > 0)
        {
            foreach (BoxCollider box in row.GetComponents<BoxCollider>())
            {
                return box.size.y;
            }
        }
        return itemSize;
    }
}
