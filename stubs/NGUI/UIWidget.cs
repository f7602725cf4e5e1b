// Stand-in for the NGUI widget library: UIWidget, a drawn rectangle with colour, size and depth.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField]
    private Color mColor = Color.white;
    [SerializeField]
    private int mWidth = 100;
    [SerializeField]
    private int mHeight = 100;
    [SerializeField]
    private int mDepth;
    [SerializeField]
    private Texture mTexture;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>
    /// The alpha is the colour's alpha.
    /// </summary>
    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = Mathf.Clamp01(value);
            mColor = c;
        }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public virtual Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    /// <summary>
    /// Nothing is drawn here, so there are no pixels to snap to.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}
