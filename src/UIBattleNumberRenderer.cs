using UnityEngine;

/// <summary>
/// A number that flies off a card in battle, drawn with digit sprites: each character of the number is
/// a child sprite named prefix + character ("red_-", "red_2", ...). StartTween floats it up while it
/// fades out, and then it goes.
/// </summary>
public class UIBattleNumberRenderer : MonoBehaviour
{
    private const float CharWidth = 24f;
    private const float Rise = 60f;

    private string mPrefix = string.Empty;

    public void SetPrefix(string prefix)
    {
        mPrefix = prefix;
    }

    /// <summary>
    /// The characters are laid out left to right, centred on the object.
    /// </summary>
    public void SetNumber(string number)
    {
        for (int i = 0; i < number.Length; i++)
        {
            GameObject go = new GameObject("Char" + i);
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3((i - (number.Length - 1) / 2f) * CharWidth, 0f, 0f);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.spriteName = mPrefix + number[i];
        }
    }

    public void StartTween(float duration)
    {
        TweenPosition tween = TweenPosition.Begin(gameObject, duration, transform.localPosition + new Vector3(0f, Rise, 0f));
        TweenAlpha.Begin(gameObject, duration, 0f);
        EventDelegate.Add(tween.onFinished, delegate()
        {
            Destroy(gameObject);
        });
    }
}
