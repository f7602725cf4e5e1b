using UnityEngine;

/// <summary>
/// The half-length picture of a boss (the demon tower's floor guard): Data is its hero row, shown by
/// its halflen_img.
/// </summary>
public class UIBossHalfBodyRender : MonoBehaviour
{
    public UITexture body;

    private XmlHero mData;

    public XmlHero Data
    {
        get { return mData; }
        set
        {
            mData = value;
            body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(mData.halflen_img));
        }
    }
}
