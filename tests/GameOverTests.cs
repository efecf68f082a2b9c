/*
 * Plays through a fall with the Session helpers and checks what follows it. This covers the result
 * texts, the video revive offer that gives way after a countdown to the restart, leaderboard and
 * rate panel, the best score kept in the PlayerPrefs file, and the interstitial counter in
 * GameData. Advertisement.ready and Advertisement.result are set before the step they govern.
 */
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// After the hero falls: the summary, the revive for a rewarded video, the game over panel and
/// the interstitial count.
/// </summary>
public class GameOverTests
{
    [Fact]
    public void RetryPanelFillsThenGivesWayToGameOver()
    {
        using var session = new Session().Play();
        session.ScoreOne();
        session.Fall();
        Assert.Contains("result_score \"1\", result_best_score \"1\"", session.Line("texts"));
        Assert.Equal("buttons: video_button", session.Line("buttons"));

        // After 4 seconds the revive offer is still up; after another 4 the game over buttons have
        // replaced it.
        session.Run("wait 4");
        Assert.Equal("buttons: video_button", session.Line("buttons"));
        session.Run("wait 4");
        Assert.Equal("buttons: restart_button, leaderboard_button, rate_button", session.Line("buttons"));
    }

    [Fact]
    public void BestScoreIsKeptAcrossARestartAndNotLowered()
    {
        var first = new Session().Play();
        first.ScoreOne();
        first.Fall();
        // The second session reuses the first one's prefs file, so the best score of 1 is read
        // back, and a new score of 0 leaves it at 1.
        using var second = new Session(first.PrefsFile).Play();
        second.Fall();
        Assert.Contains("result_score \"0\", result_best_score \"1\"", second.Line("texts"));
    }

    [Fact]
    public void WithoutAReadyVideoTheGameOverPanelComesAtOnceAndItsButtonsWork()
    {
        using var session = new Session().Play();
        // This is set after Play but before the fall, so no video is ready when the hero falls and
        // the revive offer is skipped.
        Advertisement.ready = false;
        session.ScoreOne();
        session.Fall();
        Assert.Equal("buttons: restart_button, leaderboard_button, rate_button", session.Line("buttons"));

        Assert.Contains("leaderboard MAIN_LEADERBOARD: best 1", session.Run("click leaderboard_button", "wait 1"));
        Assert.Contains("rate: ", session.Run("click rate_button"));
        session.Run("click restart_button", "wait 3");
        Assert.Equal("0", session.Score);
    }

    [Fact]
    public void VideoRevivesOnceKeepingTheScoreWithoutAnInterstitial()
    {
        using var session = new Session().Play();
        session.ScoreOne();
        session.Fall();
        // The counter is set to 5 before the revive so the last assertion can show the rewarded
        // video left it untouched.
        Session.GameData.gamesTillLastInterstitial = 5;
        var output = session.Run("click video_button", "wait 6");
        Assert.Contains("ads: showing rewardedVideo", output);
        Assert.DoesNotContain("ads: showing video", output);
        Assert.Equal("1", session.Score);
        // The revived run goes on with three stands. A second fall then gets no new offer.
        Assert.Equal(3, session.Stands.Length);
        Assert.Equal(5, Session.GameData.gamesTillLastInterstitial);

        session.Fall();
        Assert.Equal("buttons: restart_button, leaderboard_button, rate_button", session.Line("buttons"));
    }

    [Fact]
    public void SkippedVideoRevivesNothingAndTheCountdownRunsOn()
    {
        using var session = new Session().Play();
        session.Fall();
        // With a skipped video the hero stays at the fallen height and the score text stays
        // hidden. A further 8 seconds brings the panel.
        Advertisement.result = ShowResult.Skipped;
        session.Run("click video_button", "wait 6");
        Assert.Equal(-5.5f, session.HeroY, 2);
        Assert.DoesNotContain("score_text", session.Line("texts"));
        session.Run("wait 8");
        Assert.Equal("buttons: restart_button, leaderboard_button, rate_button", session.Line("buttons"));
    }

    [Fact]
    public void InterstitialShowsOnTheSixthStartThenTheCountRestarts()
    {
        using var session = new Session().Play();
        // Starts 2 to 5 show no interstitial and the sixth does. The seventh shows none, so the
        // count has started over.
        for (var start = 2; start <= 5; start++)
        {
            Assert.DoesNotContain("ads: showing video", session.Restart());
        }
        Assert.Contains("ads: showing video", session.Restart());
        Assert.DoesNotContain("ads: showing video", session.Restart());
    }
}
