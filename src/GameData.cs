/*
 * Holds run state: the score, ad pacing and flow flags. BestScore bypasses fields and reads or
 * writes PlayerPrefs directly, so it persists between sessions.
 */
using UnityEngine;

public class GameData
{
    public int score;
    public int gamesTillLastInterstitial;
    public bool isContinuing = false;
    public bool shouldShowMenuIntro = true;

    public int BestScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestScore", value);
        }
    }

    public bool canRevive
    {
        get
        {
            return !isContinuing;
        }
    }

    /// <summary>
    /// Only the per-run score and the continue flag are cleared; the interstitial counter and the
    /// intro flag survive.
    /// </summary>
    public void Reset()
    {
        isContinuing = false;
        score = 0;
    }
}
