/*
 * Tracks whether the no-ads product is owned, keeping the answer in PlayerPrefs and in a reactive
 * property. A purchase first restores past transactions and buys only when no matching one comes
 * back. A restore only restores. Both paths end in OnNoAdsPurchased. Per-action flags block a
 * second request while one is running, and subscriptions live in a CompositeDisposable that
 * Dispose releases.
 */
using System;
using TalroRex.Monetization;
using UnityEngine;
using Zenject;
using UniRx;
using TalroRex.Extensions;

public class NoAdsHelper : IDisposable
{
    const string NO_ADS_PRODUCT_ID = "no_ads_iap";
    const string NO_ADS_PREF_KEY = "TalroRex_NoAds";
    BillingKit m_BillingKit;
    CompositeDisposable m_CompositeDisposable = new CompositeDisposable();
    bool m_IsPurchasing;
    bool m_IsRestoring;

    public BoolReactiveProperty noAds { get; private set; }

    bool m_PersistentNoAds
    {
        get
        {
            return PlayerPrefs.GetInt(NO_ADS_PREF_KEY, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(NO_ADS_PREF_KEY, value ? 1 : 0);
        }
    }

    [Inject]
    public void Init(BillingKit billingKit)
    {
        m_BillingKit = billingKit;
        // The property starts from the saved value, so an earlier purchase applies at launch
        // without contacting the store.
        noAds = new BoolReactiveProperty(m_PersistentNoAds);
    }

    public void PurchaseNoAds()
    {
        m_IsPurchasing.IfNot(() =>
        {
            // The flag is set here and cleared in both the success and the error handler, so a
            // failed purchase can be retried.
            m_IsPurchasing = true;

            TryRestoreNoAds()
            .SelectMany(restoredNoAds =>
            {
                IObservable<BillingKitTransaction> noAdsBuyObservable = null;

                restoredNoAds.IfNotOrElse(() =>
                {
                    noAdsBuyObservable = m_BillingKit.BuyProductWithId(NO_ADS_PRODUCT_ID, null);
                }, () =>
                {
                    // If the restore already found the product, a null transaction is emitted. The
                    // subscriber then still marks no-ads owned without a second purchase.
                    noAdsBuyObservable = Observable.Return<BillingKitTransaction>(null);
                });

                return noAdsBuyObservable;
            })
            .Subscribe(transaction =>
            {
                // Any emitted transaction counts as success, including the null one from the
                // restore path.
                m_IsPurchasing = false;
                OnNoAdsPurchased();
            }, error =>
            {
                m_IsPurchasing = false;
                Debug.Log(error.Message);
            }).AddTo(m_CompositeDisposable);
        });
    }

    public void RestoreNoAds()
    {
        m_IsRestoring.IfNot(() =>
        {
            m_IsRestoring = true;
            TryRestoreNoAds()
                .Subscribe(restoredNoAds =>
            {
                restoredNoAds.If(() =>  OnNoAdsPurchased());
                // The flag clears whether or not the product was found.
                m_IsRestoring = false;
            }, error =>
            {
                m_IsRestoring = false;
                Debug.Log(error.Message);
            }).AddTo(m_CompositeDisposable);
        });
    }

    IObservable<bool> TryRestoreNoAds()
    {
        return m_BillingKit.RestoreProducts().Select(transactions =>
        {
            Debug.Log("Restored transactions: " + transactions);
            bool restoredNoAds = false;
            transactions.First(transaction => transaction.ProductIdentifier == NO_ADS_PRODUCT_ID)
                .NotNull(() => restoredNoAds = true);

            return restoredNoAds;
        });
    }

    void OnNoAdsPurchased()
    {
        noAds.Value = true;
        // Updating both the property and the pref lets subscribers react now and keeps the value
        // after a restart.
        m_PersistentNoAds = true;
    }

    public void Dispose()
    {
        m_CompositeDisposable.Dispose();
    }
}
