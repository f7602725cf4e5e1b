// Stand-in for the NGUI widget library: UIButtonColor, the base of buttons, which can be switched off.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    /// <summary>
    /// A button that is not enabled ignores clicks.
    /// </summary>
    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
