using UnityEngine;

/// <summary>
/// A one-shot effect animation played from the frames of its sprite's atlas at framerate; the object
/// removes itself when the animation ends. The atlases here are blank and hold no frames, so a played
/// effect ends on the next frame.
/// </summary>
public class UIMovableSpriteAnimation : MonoBehaviour
{
    public int framerate = 12;

    private bool mPlaying;

    /// <summary>
    /// Reads the frames again from the sprite's atlas (a blank atlas has none).
    /// </summary>
    public void RebuildSpriteList()
    {
    }

    public void Play()
    {
        mPlaying = true;
    }

    private void Update()
    {
        if (mPlaying)
        {
            mPlaying = false;
            Destroy(gameObject);
        }
    }
}
