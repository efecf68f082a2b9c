/*
 * Shows Unity Ads videos for two fixed placements and reports readiness and outcomes as UniRx
 * observables, with optional Unity Analytics events for start, skip and finish. Only one ad may
 * run per AdsKit. ShowVideoAd stores the subscribing observer in m_currentTask, and
 * HandleShowResult, the ad SDK's result callback, takes it back, clears the slot and delivers an
 * AdsResult. A second show while one is pending fails with AdsKitAlreadyRunningException.
 */
using TalroRex.Extensions;
using UnityEngine.Advertisements;
using UniRx;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

using Zenject;
using System;

namespace TalroRex.Monetization {
    #region Data
    /// <summary>
    /// Holds per-ad analytics options; ShowVideoAd replaces a null argument with the defaults,
    /// which send all three events with no extra data.
    /// </summary>
    public class AdData {
        public bool sendStartEvent;
        public bool sendSkipEvent;
        public bool sendFinishEvent;

        public IDictionary<string, object> adStartData;
        public IDictionary<string, object> adSkipData;
        public IDictionary<string, object> adFinishData;

        public AdData(bool sendStartEvent = true, bool sendSkipEvent = true, bool sendFinishEvent = true, 
            IDictionary<string, object> adStartData = null, IDictionary<string, object> adSkipData = null, IDictionary<string, object> adFinishData = null) {
            this.sendStartEvent = sendStartEvent;
            this.sendSkipEvent = sendSkipEvent;
            this.sendFinishEvent = sendFinishEvent;
            this.adStartData = adStartData;
            this.adSkipData = adSkipData;
            this.adFinishData = adFinishData;
        }
    }
    #endregion

    public class AdsKit {
        #region Public and Protected Variables
        public const string INTERSTITIAL_VIDEO = "video";
        public const string REWARDED_VIDEO = "rewardedVideo";
        #endregion

        #region Private and Protected Variables
        /// <summary>
        /// The observer of the ad now showing, together with its options; both are set just before
        /// Advertisement.Show and cleared in HandleShowResult.
        /// </summary>
        private IObserver<AdsResult> m_currentTask;
        private AdData m_adData;
        #endregion

        #region Methods
        public IObservable<bool> IsVideoRewardReady() {
            return IsVideoReady(REWARDED_VIDEO);
        }

        public IObservable<bool> IsVideoInterstitialReady() {
            return IsVideoReady(INTERSTITIAL_VIDEO);
        }

        private IObservable<bool> IsVideoReady(string placementId) {
            // Readiness is read when this method is called, not on subscription, so a stored
            // observable keeps reporting that first answer.
            return Observable.Return(Advertisement.IsReady(placementId));
        }

        public IObservable<AdsResult> ShowVideoInterstitial(AdData adData = null) {
            return ShowVideoAd(INTERSTITIAL_VIDEO, adData);
        }

        public IObservable<AdsResult> ShowRewardedAd(AdData adData = null) {
            return ShowVideoAd(REWARDED_VIDEO, adData);
        }

        private IObservable<AdsResult> ShowVideoAd(string placementId, AdData adData = null) {
            // Nothing happens until subscription, and each subscription checks the slot and
            // readiness and may start an ad. Disposing the subscription does not stop the ad or
            // free the slot.
            return Observable.Create<AdsResult>(
                observer => {
                    m_currentTask.NullOrElse(() => {
                        Advertisement.IsReady(placementId).IfOrElse(() => {
                            adData.NullOrElse(() => {
                                m_adData = new AdData();
                            }, () => {
                                m_adData = adData;
                            });
                            m_adData.sendStartEvent.If(() => {
                                AnalyticsEvent.AdStart(true, AdvertisingNetwork.UnityAds, null, m_adData.adStartData);
                            });
                            var options = new ShowOptions {
                                resultCallback = HandleShowResult
                            };
                            // Stored before Show so the result callback can find the observer even
                            // if the SDK reports at once.
                            m_currentTask = observer;

                            Advertisement.Show(placementId, options);
                        }, () => {
                            // The placement isn't ready: this fails without taking the slot, so
                            // the caller may retry later.
                            observer.OnError(new AdsKitNotReadyException(placementId));
                        });
                    }, () => {
                        observer.OnError(new AdsKitAlreadyRunningException());
                    });                    
                    return Disposable.Empty;
                }
            );
        }

        private void HandleShowResult(ShowResult result) {
            // The slot is freed before the observer hears, so it may start the next ad at once.
            var currentTask = m_currentTask;
            var adData = m_adData;
            m_currentTask = null;
            m_adData = null;

            currentTask.NotNull(() => {
                AdsResult adsResult = null;
                switch (result) {
                    // A failed show sends no analytics event; only finish and skip have one.
                    case ShowResult.Failed:
                        adsResult = new AdsResult(AdsResult.EAdsResult.FAILED);
                        break;
                    case ShowResult.Finished:
                        adsResult = new AdsResult(AdsResult.EAdsResult.COMPLETED);
                        adData.sendFinishEvent.If(() => {
                            AnalyticsEvent.AdComplete(true, AdvertisingNetwork.UnityAds, null, adData.adFinishData);
                        });
                        break;
                    case ShowResult.Skipped:
                        adsResult = new AdsResult(AdsResult.EAdsResult.SKIPPED);
                        adData.sendSkipEvent.If(() => {
                            AnalyticsEvent.AdSkip(true, AdvertisingNetwork.UnityAds, null, adData.adSkipData);
                        });
                        break;
                }

                // Every handled outcome, failure included, arrives as a value followed by
                // completion, never as an error.
                currentTask.OnNext(adsResult);
                currentTask.OnCompleted();
            });
        }
        #endregion
    }

    /// <summary>
    /// Outcome of one show; for example, the SDK's Finished becomes COMPLETED.
    /// </summary>
    public class AdsResult {
        public enum EAdsResult {
            FAILED,
            COMPLETED,
            SKIPPED
        }

        public EAdsResult result;

        public AdsResult(EAdsResult result) {
            this.result = result;
        }
    }
}
