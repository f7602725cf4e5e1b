using UnityEngine;

/// <summary>
/// Music and sounds. There is no audio device: each play or stop is printed, and the music playing is
/// remembered so PlayMusicBack can return to the one before.
/// </summary>
public class AudioManager
{
    private static AudioManager mInstance;

    private string mMusic;
    private string mLastMusic;

    public static AudioManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AudioManager();
        }
        return mInstance;
    }

    public static void PlayButtonSound()
    {
        GetInstance().PlaySound("normal_button");
    }

    public void PlayMusic(string name, bool loop)
    {
        mLastMusic = mMusic;
        mMusic = name;
        Debug.Log("Audio: music " + AssetURI.GetAudioPath("Music", name) + (loop ? " (loop)" : string.Empty));
    }

    /// <summary>
    /// Plays the music that played before the current one again.
    /// </summary>
    public void PlayMusicBack()
    {
        if (mLastMusic != null)
        {
            PlayMusic(mLastMusic, true);
        }
    }

    public void StopMusic()
    {
        Debug.Log("Audio: music stopped");
    }

    public void PlaySound(string name)
    {
        Debug.Log("Audio: sound " + AssetURI.GetAudioPath("Sound", name));
    }

    public void StopSound()
    {
        Debug.Log("Audio: sounds stopped");
    }
}
