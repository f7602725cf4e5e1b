// Stand-in for the NGUI widget library: UILabel, a text widget; `show` prints its text.
using UnityEngine;

public class UILabel : UIWidget, IShowable
{
    [SerializeField]
    private string mText = "";
    [SerializeField]
    private Color mGradientTop = Color.white;
    [SerializeField]
    private Color mGradientBottom = Color.white;

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; }
    }

    public string Show()
    {
        return "label \"" + mText + "\"";
    }
}
