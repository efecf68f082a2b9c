/*
 * Resolves each kit from the Zenject project context and drives its observables through
 * Session.Await. Await subscribes, runs frames for the given seconds, then returns whatever values
 * or error arrived. Flags on NPBinding and Advertisement are switched to steer each case. A wait
 * of 0 runs no frames at all, so calls awaited that way must answer during the subscribe itself.
 */
using System;
using TalroRex.GameServices;
using TalroRex.Monetization;
using UniRx;
using UnityEngine.Advertisements;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// The kits' public calls through the project context, each rule and error.
/// </summary>
public class GameServicesKitTests
{
    [Fact]
    public void SignedInAuthenticateCompletesAtOnceAndSignOutThenSignInWork()
    {
        using var session = new Session();
        var kit = Session.Resolve<GameServicesKit>();
        // The launch sign-in has already happened, so Authenticate emits at once with a wait of 0.
        Assert.Single(Session.Await(kit.Authenticate(), 0).values);
        Assert.Single(Session.Await(kit.SignOut()).values);
        // When signed out, IsAuthenticated reports an error of type
        // GameServicesKitNotAuthException instead of emitting false.
        Assert.IsType<GameServicesKitNotAuthException>(Session.Await(kit.IsAuthenticated(), 0).error);
        // Signing out while already signed out still succeeds, and at once.
        Assert.Single(Session.Await(kit.SignOut(), 0).values);
        Assert.Single(Session.Await(kit.Authenticate()).values);
        Assert.Single(Session.Await(kit.IsAuthenticated(), 0).values);
    }

    [Fact]
    public void UnavailableServicesRefuseEveryCall()
    {
        using var session = new Session();
        var kit = Session.Resolve<GameServicesKit>();
        // With services unavailable, all three calls fail with the same unavailable error,
        // whatever the sign-in state.
        NPBinding.GameServices.available = false;
        Assert.IsType<GameServicesKitUnavailableException>(Session.Await(kit.Authenticate()).error);
        Assert.IsType<GameServicesKitUnavailableException>(Session.Await(kit.SignOut()).error);
        Assert.IsType<GameServicesKitUnavailableException>(Session.Await(kit.IsAuthenticated()).error);
    }

    [Fact]
    public void RefusedSignInFails()
    {
        using var session = new Session();
        var kit = Session.Resolve<GameServicesKit>();
        // Signing out first makes Authenticate attempt a real sign-in, which the next flag then
        // makes fail.
        Session.Await(kit.SignOut());
        NPBinding.GameServices.LocalUser.signInSucceeds = false;
        Assert.IsType<GameServicesKitFailAuthException>(Session.Await(kit.Authenticate()).error);
    }
}

public class LeaderboardKitTests
{
    [Fact]
    public void ReportKeepsTheBestScoreAndIsRefusedWhenSignedOut()
    {
        using var session = new Session();
        var kit = Session.Resolve<LeaderboardKit>();
        // The report of 7 is accepted while signed in. The report of 9 after sign-out is refused,
        // so the printed best stays 7.
        Assert.Single(Session.Await(kit.ReportScore(7)).values);
        Session.Await(Session.Resolve<GameServicesKit>().SignOut());
        Assert.IsType<GameServicesKitNotAuthException>(Session.Await(kit.ReportScore(9)).error);

        // Run moves the output mark, so Output from here on holds only the leaderboard's print.
        session.Run("wait 0");
        Session.Await(kit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.WEEK));
        Assert.Contains("leaderboard MAIN_LEADERBOARD: best 7", session.Output);
    }

    [Fact]
    public void CallersDuringOneShowShareIt()
    {
        using var session = new Session();
        var kit = Session.Resolve<LeaderboardKit>();
        // While one show is pending, any further call returns that same observable, whatever the
        // time scope. After it completes, a new call gets a new one.
        var first = kit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.ALL_TIME);
        Assert.Same(first, kit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.TODAY));
        Assert.Single(Session.Await(first).values);
        Assert.NotSame(first, kit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.ALL_TIME));
    }

    [Fact]
    public void ShowErrorBecomesShowFail()
    {
        using var session = new Session();
        var kit = Session.Resolve<LeaderboardKit>();
        // The show is created before sign-out but only subscribed inside Await after it. Its
        // failure arrives as LeaderboardKitShowFailException.
        var show = kit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.ALL_TIME);
        Session.Await(Session.Resolve<GameServicesKit>().SignOut());
        Assert.IsType<LeaderboardKitShowFailException>(Session.Await(show).error);
    }
}

public class BillingKitTests
{
    [Fact]
    public void ProductsAreFoundById()
    {
        using var session = new Session();
        var kit = Session.Resolve<BillingKit>();
        // RequestBillingProducts emits one list, so values[0] is the whole list, which holds only
        // no_ads_iap.
        var products = Session.Await(kit.RequestBillingProducts()).values[0];
        Assert.Equal("no_ads_iap", Assert.Single(products).ProductIdentifier);
        Assert.Equal("$1.99", Session.Await(kit.GetProductWithId("no_ads_iap")).values[0].LocalizedPrice);
        // An unknown id yields a null product rather than an error, but buying that id fails.
        Assert.Null(Session.Await(kit.GetProductWithId("gold")).values[0]);
        Assert.NotNull(Session.Await(kit.BuyProductWithId("gold")).error);
    }

    [Fact]
    public void BoughtProductIsPurchasedRestoredAndNotSoldTwice()
    {
        using var session = new Session();
        var kit = Session.Resolve<BillingKit>();
        // With payments accepted, the purchase completes with a transaction carrying the id and no
        // error.
        NPBinding.Billing.acceptsPayments = true;
        Assert.False(Session.Await(kit.IsProductPurchasedWithId("no_ads_iap")).values[0]);

        var transaction = Session.Await(kit.BuyProductWithId("no_ads_iap")).values[0];
        Assert.Equal("no_ads_iap", transaction.ProductIdentifier);
        Assert.Null(transaction.Error);
        Assert.True(Session.Await(kit.IsProductPurchasedWithId("no_ads_iap")).values[0]);

        var product = Session.Await(kit.GetProductWithId("no_ads_iap")).values[0];
        Assert.True(kit.IsProductPurchased(product));
        // Once bought, the product cannot be bought again, and RestoreProducts returns just that
        // product.
        Assert.IsType<BillingProductAlreadyPurchasedException>(Session.Await(kit.BuyProduct(product)).error);
        Assert.Equal("no_ads_iap", Assert.Single(Session.Await(kit.RestoreProducts()).values[0]).ProductIdentifier);
    }

    [Fact]
    public void SecondBuyWhileOneRunsIsRefused()
    {
        using var session = new Session();
        var kit = Session.Resolve<BillingKit>();
        var product = Session.Await(kit.GetProductWithId("no_ads_iap")).values[0];
        // The first buy is subscribed with empty handlers and never awaited, so it is still
        // running when the second request arrives.
        kit.BuyProduct(product).Subscribe(x => { }, e => { });
        Assert.IsType<BillingKitAlreadyRunningException>(Session.Await(kit.BuyProduct(product)).error);
    }
}

public class AdsKitTests
{
    [Fact]
    public void ReadinessFollowsTheAdService()
    {
        using var session = new Session();
        var kit = Session.Resolve<AdsKit>();
        // With a wait of 0, readiness must come at once from Advertisement.ready.
        Assert.True(Session.Await(kit.IsVideoRewardReady(), 0).values[0]);
        Advertisement.ready = false;
        Assert.False(Session.Await(kit.IsVideoInterstitialReady(), 0).values[0]);
        // When no video is ready, ShowVideoInterstitial fails straight away instead of waiting.
        Assert.IsType<AdsKitNotReadyException>(Session.Await(kit.ShowVideoInterstitial(), 0).error);
    }

    /// <summary>
    /// Each ShowResult maps to an AdsResult and a printed trace. For Failed, only the "ads:
    /// showing" line is checked. Waiting one video length plus 0.1 seconds lets the video end.
    /// </summary>
    [Theory]
    [InlineData(ShowResult.Finished, AdsResult.EAdsResult.COMPLETED, "ad_complete")]
    [InlineData(ShowResult.Skipped, AdsResult.EAdsResult.SKIPPED, "ad_skip")]
    [InlineData(ShowResult.Failed, AdsResult.EAdsResult.FAILED, "ads: showing")]
    public void ShownVideoGivesItsResult(ShowResult shown, AdsResult.EAdsResult expected, string printed)
    {
        using var session = new Session();
        var kit = Session.Resolve<AdsKit>();
        Advertisement.result = shown;
        // Running a command moves the output mark, so Output covers only this show.
        session.Run("wait 0");
        var result = Session.Await(kit.ShowRewardedAd(), Advertisement.VIDEO_LENGTH + 0.1f);
        Assert.Equal(expected, Assert.Single(result.values).result);
        Assert.Contains(printed, session.Output);
    }

    [Fact]
    public void SecondShowWhileOneRunsIsRefusedAndTheNextIsNot()
    {
        using var session = new Session();
        var kit = Session.Resolve<AdsKit>();
        var first = kit.ShowVideoInterstitial();
        // The interstitial is left running, so the rewarded ad requested during it is refused. The
        // next request comes after that await's frames have let the first video end, so it
        // succeeds.
        first.Subscribe();
        Assert.IsType<AdsKitAlreadyRunningException>(Session.Await(kit.ShowRewardedAd(), Advertisement.VIDEO_LENGTH + 0.1f).error);
        Assert.Single(Session.Await(kit.ShowRewardedAd(), Advertisement.VIDEO_LENGTH + 0.1f).values);

        // SelectMany starts the interstitial only once the rewarded ad has emitted, so the two
        // never overlap. Two video lengths cover both.
        var chained = Session.Await(kit.ShowRewardedAd().SelectMany(x => kit.ShowVideoInterstitial()), 2 * Advertisement.VIDEO_LENGTH + 0.1f);
        Assert.Null(chained.error);
        Assert.Single(chained.values);
    }
}
