using UnityEngine;

/// <summary>
/// Fits the object's BoxCollider (its touch area, and the row height of an adaptive list) around the
/// active widgets under it.
/// </summary>
public class UIAutoSize : MonoBehaviour
{
    public void Resize()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return;
        }
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
        foreach (UIWidget widget in widgets)
        {
            Vector3 center = transform.InverseTransformPoint(widget.transform.position);
            min.x = Mathf.Min(min.x, center.x - widget.width / 2f);
            min.y = Mathf.Min(min.y, center.y - widget.height / 2f);
            max.x = Mathf.Max(max.x, center.x + widget.width / 2f);
            max.y = Mathf.Max(max.y, center.y + widget.height / 2f);
        }
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }
        box.size = max - min;
        box.center = (min + max) / 2f;
    }
}
