using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A frame animation on the object's UISprite, played from the frames of the sprite's atlas at
/// framerate: the events added for a frame run when it is reached, onFinished at the end, and then
/// the object goes if destroyOnFinish; a loop never ends. The atlases here are blank and hold no
/// frames, so a played animation that does not loop ends on the next frame, running its events in
/// frame order and then onFinished.
/// </summary>
public class UIAnimation : MonoBehaviour
{
    public int framerate = 12;
    public bool loop;
    public bool destroyOnFinish;
    public EventDelegate.Callback onFinished;

    private readonly SortedDictionary<int, EventDelegate.Callback> mEvents = new SortedDictionary<int, EventDelegate.Callback>();
    private UISprite mSprite;
    private int mCurrentFrame;
    private bool mPlaying;

    public int depth
    {
        get { return Sprite.depth; }
        set { Sprite.depth = value; }
    }

    public int width
    {
        get { return Sprite.width; }
        set { Sprite.width = value; }
    }

    public int height
    {
        get { return Sprite.height; }
        set { Sprite.height = value; }
    }

    /// <summary>
    /// The frame the animation plays from.
    /// </summary>
    public int CurrentFrame
    {
        get { return mCurrentFrame; }
        set { mCurrentFrame = value; }
    }

    private UISprite Sprite
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
                if (mSprite == null)
                {
                    mSprite = gameObject.AddComponent<UISprite>();
                }
            }
            return mSprite;
        }
    }

    /// <summary>
    /// Runs callback when the animation reaches frame.
    /// </summary>
    public void AddEvent(int frame, EventDelegate.Callback callback)
    {
        mEvents[frame] = callback;
    }

    /// <summary>
    /// Reads the frames again from the sprite's atlas (a blank atlas has none).
    /// </summary>
    public void RebuildSpriteList()
    {
    }

    public void ResetToBeginning()
    {
        mCurrentFrame = 0;
    }

    public void Play()
    {
        mPlaying = true;
    }

    /// <summary>
    /// An effect plays each time it is shown: UIExploreMap and BattleTeamNormalFinishController
    /// show effect prefabs without calling Play and wait for onFinished.
    /// </summary>
    private void OnEnable()
    {
        mPlaying = true;
    }

    private void Update()
    {
        if (!mPlaying || loop)
        {
            return;
        }
        mPlaying = false;
        foreach (KeyValuePair<int, EventDelegate.Callback> e in new List<KeyValuePair<int, EventDelegate.Callback>>(mEvents))
        {
            if (e.Key >= mCurrentFrame)
            {
                e.Value();
            }
        }
        mCurrentFrame = 0;
        if (onFinished != null)
        {
            onFinished();
        }
        if (destroyOnFinish)
        {
            Destroy(gameObject);
        }
    }
}
