/*
 * Holds a stone slot's icon sprite and the stone value it shows.
 */
using UnityEngine;

public class UITacticsStonePart : MonoBehaviour
{
    public UISprite icon;
    public StoneValue value;
}
