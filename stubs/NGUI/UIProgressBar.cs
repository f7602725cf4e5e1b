// Stand-in for the NGUI widget library: UIProgressBar, a bar filled from 0 to 1; `show` prints the value.
using System.Globalization;
using UnityEngine;

public class UIProgressBar : MonoBehaviour, IShowable
{
    [SerializeField]
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    public string Show()
    {
        return "progress " + mValue.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
