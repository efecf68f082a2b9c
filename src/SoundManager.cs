using UnityEngine;

/// <summary>
/// Sound on or off, kept in PlayerPrefs so it survives restarts; on by default.
/// </summary>
public class SoundManager : MonoBehaviour
{
    const string SOUND_PREF_KEY = "TalroRex_SoundOn";

    public bool IsSoundOn
    {
        get
        {
            return PlayerPrefs.GetInt(SOUND_PREF_KEY, 1) == 1;
        }
    }

    public void EnableSound()
    {
        PlayerPrefs.SetInt(SOUND_PREF_KEY, 1);
    }

    public void DisableSound()
    {
        PlayerPrefs.SetInt(SOUND_PREF_KEY, 0);
    }

    public void MakeClickSound()
    {
        if (IsSoundOn)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
