// Stand-in for the NGUI widget library: UIAtlas, the sprite sheet a UISprite draws from.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
