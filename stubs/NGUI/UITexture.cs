// Stand-in for the NGUI widget library: UITexture, a widget drawing one texture; `show` prints the texture's name.
using UnityEngine;

public class UITexture : UIWidget, IShowable
{
    public string Show()
    {
        return "texture " + (mainTexture != null ? mainTexture.name : "");
    }
}
