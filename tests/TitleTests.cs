/*
 * Drives the title screen with fresh or reused PlayerPrefs files and counts or searches the
 * printed lines. It checks the intro and sign-in at launch, the play, sound, settings, no-ads and
 * restore buttons, and whether purchases and the sound setting carry over to a second Session on
 * the same prefs file. NPBinding.Billing.acceptsPayments decides whether a purchase goes through.
 */
using System.Linq;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// The title menu: launch, play, sound, settings, No Ads purchase and restore.
/// </summary>
public class TitleTests
{
    /// <summary>
    /// Counts lines that contain the text, not the occurrences themselves.
    /// </summary>
    static int Count(string output, string text) => output.Split('\n').Count(l => l.Contains(text));

    [Fact]
    public void LaunchSignsInOnceAndTheIntroPlaysOnTheFirstVisitOnly()
    {
        using var session = new Session();
        // The constructor's output covers the launch, which plays the intro once and signs in
        // once.
        Assert.Equal(1, Count(session.Output, "animator Canvas: StartIntro"));
        Assert.Equal(1, Count(session.Output, "successfully authenticated"));

        session.Play();
        // Restart's output covers the fall, the panel and the new run, and neither the intro nor
        // the sign-in repeats in it.
        var output = session.Restart();
        Assert.Equal(0, Count(output, "StartIntro"));
        Assert.Equal(0, Count(output, "authenticated"));
    }

    [Fact]
    public void RefusedSignInAtLaunchIsOnlyLogged()
    {
        // beforeLaunch runs after the engine reset and before Launch, so the flag is in place for
        // the launch sign-in. The title still comes up.
        using var session = new Session(beforeLaunch: () => NPBinding.GameServices.LocalUser.signInSucceeds = false);
        Assert.Contains("warning: Player failed to authenticat game services", session.Output);
        Assert.Contains("play_button", session.Line("buttons"));
    }

    [Fact]
    public void RestartStartsAFreshRunWithARevive()
    {
        using var session = new Session().Play();
        session.ScoreOne();
        session.Fall();
        // A revive used in one run does not carry over: after the restart, the next fall offers
        // the video again.
        session.Run("click video_button", "wait 6");
        session.Fall();
        var output = session.Run("wait 1", "click restart_button", "wait 3");
        Assert.Contains("audio SoundManager(Clone): play", output);
        Assert.Equal("0", session.Score);
        session.Fall();
        Assert.Contains("video_button", session.Line("buttons"));
    }

    [Fact]
    public void SoundOffSilencesClicksAndIsKeptAcrossARestartUntilTurnedOn()
    {
        var first = new Session();
        // Clicking sound_on swaps it for sound_off and mutes the play click. The setting is then
        // read back by a second session on the same prefs file.
        first.Run("click sound_on");
        Assert.Contains("sound_off", first.Line("buttons"));
        Assert.DoesNotContain("sound_on", first.Line("buttons"));
        Assert.DoesNotContain("audio", first.Run("click play_button"));

        using var second = new Session(first.PrefsFile);
        Assert.Contains("sound_off", second.Line("buttons"));
        second.Run("click sound_off");
        Assert.Contains("audio SoundManager(Clone): play", second.Run("click play_button"));
    }

    [Fact]
    public void SettingsButtonTriggersTheSettingsAnimator()
    {
        using var session = new Session();
        Assert.Contains("animator settings: SettingsPressed", session.Run("click settings_button"));
    }

    [Fact]
    public void UnpaidNoAdsPurchaseIsLoggedAndAdsStay()
    {
        using var session = new Session();
        // Without accepted payments, the store declines and the button stays. With the counter at
        // 5, the next Play still shows an interstitial.
        var output = session.Run("click no_ads_button", "wait 1");
        Assert.Contains("store: declined no_ads_iap", output);
        Assert.Contains("log: Payment declined", output);
        Assert.Contains("no_ads_button", session.Line("buttons"));

        Session.GameData.gamesTillLastInterstitial = 5;
        Assert.Contains("ads: showing video", session.Play().Output);
    }

    [Fact]
    public void PaidNoAdsHidesTheButtonIsSavedAndStopsInterstitials()
    {
        var first = new Session();
        // Payments are enabled after launch and before the click.
        NPBinding.Billing.acceptsPayments = true;
        first.Run("click no_ads_button", "wait 1");
        Assert.DoesNotContain("no_ads_button", first.Line("buttons"));

        using var second = new Session(first.PrefsFile);
        Assert.DoesNotContain("no_ads_button", second.Line("buttons"));
        Session.GameData.gamesTillLastInterstitial = 5;
        Assert.DoesNotContain("ads: showing video", second.Play().Output);
    }

    [Fact]
    public void RestoreBringsBackNoAdsHeldByTheStoreIgnoringASecondTap()
    {
        using var session = new Session();
        NPBinding.Billing.acceptsPayments = true;
        // The product is bought through NPBinding directly, so the app learns of it only by
        // restoring. Two quick taps must not print "already running".
        NPBinding.Billing.BuyProduct(NPSettings.Billing.Products[0]);
        var output = session.Run("click restore_purchases_button", "click restore_purchases_button", "wait 1");
        Assert.DoesNotContain("already running", output);
        Assert.DoesNotContain("no_ads_button", session.Line("buttons"));
    }

    [Fact]
    public void RestoreWithNothingBoughtChangesNothing()
    {
        using var session = new Session();
        // With nothing bought, restoring leaves the no-ads button in place.
        session.Run("click restore_purchases_button", "wait 1");
        Assert.Contains("no_ads_button", session.Line("buttons"));
    }
}
