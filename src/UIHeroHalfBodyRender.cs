using UnityEngine;

/// <summary>
/// A hero's half-length picture: the texture Sprite/Hero/&lt;halflen_img&gt; of the XmlHero on the object's
/// UITexture; no hero shows none.
/// </summary>
public class UIHeroHalfBodyRender : MonoBehaviour
{
    private XmlHero mData;

    public XmlHero Data
    {
        get { return mData; }
        set
        {
            mData = value;
            UITexture texture = GetComponent<UITexture>();
            texture.mainTexture = value != null ? AssetManager.Load<Texture>(AssetURI.GetHeroPath(value.halflen_img)) : null;
        }
    }
}
