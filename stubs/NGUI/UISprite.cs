// Stand-in for the NGUI widget library: UISprite, a widget drawing one sprite of an atlas; `show` prints its name.
using UnityEngine;

public class UISprite : UIWidget, IShowable
{
    [SerializeField]
    private UIAtlas mAtlas;
    [SerializeField]
    private string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public string Show()
    {
        return "sprite " + mSpriteName;
    }
}
