// Stand-in for the native plug-in (VoxelBusters.NativePlugins): app store billing, game
// services with leaderboards, and the rate prompt, as plain stand-ins. Not the plug-in and no
// store or service is reached: every answer comes on a later frame, never inside the call.
// The store answers unpaid unless a test's own call accepts payments.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.DebugPRO
{
    public static class Console
    {
        public static void Log(string tag, object message) => System.Console.WriteLine(tag + ": " + message);
    }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView { }
}

namespace VoxelBusters.NativePlugins
{
    using DebugPRO;

    public class NPDisabledFeatureDemo : MonoBehaviour { }

    public class AddressBookContact { }

    public static class NPBinding
    {
        public static Billing Billing { get; private set; }
        public static GameServices GameServices { get; private set; }
        public static NPUtility Utility { get; private set; }

        internal static void Reset()
        {
            Billing = new Billing();
            GameServices = new GameServices();
            Utility = new NPUtility();
            Billing.DidFinishRequestForBillingProductsEvent = null;
            Billing.DidFinishProductPurchaseEvent = null;
            Billing.DidFinishRestoringPurchasesEvent = null;
        }

        static NPBinding() => Reset();
    }

    public static class NPSettings
    {
        public class BillingSettings
        {
            public BillingProduct[] Products = new BillingProduct[0];
        }

        public static BillingSettings Billing { get; } = new BillingSettings();
    }

    #region Billing
    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

    public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

    public class BillingProduct
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsConsumable { get; set; }
        public float Price { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        public string ProductIdentifier { get; set; }
        public string DeveloperPayload { get; set; }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; internal set; }
        public DateTime TransactionDateUTC { get; internal set; }
        public DateTime TransactionDateLocal { get; internal set; }
        public string TransactionIdentifier { get; internal set; }
        public string TransactionReceipt { get; internal set; }
        public string Error { get; internal set; }
        public string RawPurchaseData { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public eBillingTransactionVerificationState VerificationState { get; internal set; }
    }

    /// <summary>
    /// The store: products from NPSettings, purchases kept for this run and restored on demand.
    /// </summary>
    public class Billing
    {
        public static Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        readonly List<BillingTransaction> m_Purchases = new List<BillingTransaction>();

        /// <summary>
        /// False: every purchase is declined. Only a test's own call sets it.
        /// </summary>
        public bool acceptsPayments;

        /// <summary>
        /// The products passed in come back unchanged with a null error, whereas the plug-in
        /// answers with the store's own details for them, such as localized prices.
        /// </summary>
        public void RequestForBillingProducts(BillingProduct[] products)
        {
            Engine.Later(() => DidFinishRequestForBillingProductsEvent?.Invoke(products, null));
        }

        public bool IsProductPurchased(BillingProduct product) => m_Purchases.Any(p => p.ProductIdentifier == product.ProductIdentifier);

        public void BuyProduct(BillingProduct product)
        {
            var now = DateTime.Now;
            var transaction = new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionDateUTC = now.ToUniversalTime(),
                TransactionDateLocal = now,
                TransactionIdentifier = Guid.NewGuid().ToString(),
                TransactionState = acceptsPayments ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                VerificationState = acceptsPayments ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED,
                Error = acceptsPayments ? null : "Payment declined",
            };
            if (acceptsPayments) m_Purchases.Add(transaction);
            Console.Log("store", (acceptsPayments ? "bought " : "declined ") + product.ProductIdentifier);
            Engine.Later(() => DidFinishProductPurchaseEvent?.Invoke(transaction));
        }

        public void RestorePurchases()
        {
            var restored = m_Purchases.Select(p => new BillingTransaction
            {
                ProductIdentifier = p.ProductIdentifier,
                TransactionDateUTC = p.TransactionDateUTC,
                TransactionDateLocal = p.TransactionDateLocal,
                TransactionIdentifier = p.TransactionIdentifier,
                TransactionState = eBillingTransactionState.RESTORED,
                VerificationState = eBillingTransactionVerificationState.SUCCESS,
            }).ToArray();
            Engine.Later(() => DidFinishRestoringPurchasesEvent?.Invoke(restored, null));
        }
    }
    #endregion

    #region Game Services
    public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }

    public class Score
    {
        public string LeaderboardGlobalID { get; internal set; }
        public long Value { get; internal set; }
    }

    public class LocalUser
    {
        /// <summary>
        /// True: sign-in succeeds. Only a test's own call changes it.
        /// </summary>
        public bool signInSucceeds = true;

        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            var success = signInSucceeds;
            Engine.Later(() =>
            {
                IsAuthenticated = success;
                onCompletion(success, success ? null : "Sign-in refused");
            });
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            Engine.Later(() =>
            {
                IsAuthenticated = false;
                onCompletion(true, null);
            });
        }
    }

    /// <summary>
    /// Keeps the best score per leaderboard; a report or a show needs a signed-in player.
    /// </summary>
    public class GameServices
    {
        readonly Dictionary<string, Score> m_Best = new Dictionary<string, Score>();

        /// <summary>
        /// True: the services are there. Only a test's own call changes it.
        /// </summary>
        public bool available = true;

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable() => available;

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            var signedIn = LocalUser.IsAuthenticated;
            if (signedIn && (!m_Best.TryGetValue(globalID, out var best) || best.Value < score))
            {
                m_Best[globalID] = new Score { LeaderboardGlobalID = globalID, Value = score };
            }
            Engine.Later(() => onCompletion(signedIn, signedIn ? null : "Player not signed in"));
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            var signedIn = LocalUser.IsAuthenticated;
            if (signedIn)
            {
                // Only a console line with the best score is written here; the plug-in opens the
                // platform's leaderboard screen instead.
                Console.Log("leaderboard " + globalID, m_Best.TryGetValue(globalID, out var best) ? "best " + best.Value : "no scores");
            }
            Engine.Later(() => onCompletion(signedIn ? null : "Player not signed in"));
        }
    }
    #endregion

    public class RateMyApp
    {
        /// <summary>
        /// Writes a console line only, where the plug-in opens the platform's rating prompt.
        /// </summary>
        public void AskForReviewNow() => Console.Log("rate", "Enjoying the game? Rate it in the store.");
    }

    public class NPUtility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }
}
