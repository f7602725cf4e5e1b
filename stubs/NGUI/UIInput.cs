// Stand-in for the NGUI widget library: UIInput, a text field; the player's `type` fills it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour, IShowable, ITypeable
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    private string mValue = "";

    /// <summary>
    /// A change of the text fires onChange.
    /// </summary>
    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null)
            {
                value = "";
            }
            if (mValue != value)
            {
                mValue = value;
                EventDelegate.Execute(onChange);
            }
        }
    }

    public void Type(string text)
    {
        value = text;
    }

    public string Show()
    {
        return "input \"" + mValue + "\"";
    }
}
