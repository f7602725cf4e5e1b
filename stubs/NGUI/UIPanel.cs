// Stand-in for the NGUI widget library: UIPanel, the clipped area that scroll views move.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField]
    private float mAlpha = 1f;
    [SerializeField]
    private Vector4 mClipRegion = DefaultClipRegion();
    [SerializeField]
    private Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Centre x, centre y, width and height of the clipped area, before the clip offset.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRegion; }
        set { mClipRegion = value; }
    }

    /// <summary>
    /// How far the clipped area has moved; a spring moving the panel shifts it the other way.
    /// </summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public float height
    {
        get { return mClipRegion.w; }
    }

    private static Vector4 DefaultClipRegion()
    {
        Vector4 region = new Vector4();
        region.z = 300f;
        region.w = 200f;
        return region;
    }
}
