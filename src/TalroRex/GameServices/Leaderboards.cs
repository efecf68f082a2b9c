/*
 * Reports scores to one fixed leaderboard and shows it through the native plugin, exposing both as
 * UniRx observables. On success it can send a Unity Analytics event. Both public calls go through
 * GameServicesKit first: reporting needs the player to be signed in already, while showing starts
 * a sign-in if needed. The private helpers call the plugin and turn its callback into either one
 * value followed by completion, or an error carrying the plugin's message.
 */
using TalroRex.Extensions;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UniRx;
using VoxelBusters.DebugPRO;
using VoxelBusters.NativePlugins;
using Zenject;
using Score = VoxelBusters.NativePlugins.Score;

namespace TalroRex.GameServices {
    #region Exceptions
    /// <summary>
    /// Every message gets this prefix: LeaderboardKitShowFailException("x") yields "Leaderboard
    /// Error: Couldn't show leaderboard. Error: x".
    /// </summary>
    public class LeaderboardKitException : Exception {
        public LeaderboardKitException(string errorMessage)
            : base("Leaderboard Error: " + errorMessage) {

        }
    }

    public class LeaderboardKitUnsupportedException : LeaderboardKitException {
        public LeaderboardKitUnsupportedException()
            : base("Leaderboard not supported on current device") {

        }
    }

    public class LeaderboardKitShowFailException : LeaderboardKitException {
        public LeaderboardKitShowFailException(string errorMessage = null)
            : base("Couldn't show leaderboard. Error: " + (errorMessage ?? "Unknown")) {

        }
    }

    public class LeaderboardKitReportScoreFailException : LeaderboardKitException {
        public LeaderboardKitReportScoreFailException(string errorMessage = null)
            : base("Couldn't report score. Error: " + (errorMessage ?? "Unknown")) {

        }
    }
    #endregion

    public class LeaderboardKit {
        #region Enum
        public enum ETimeScope {
            ALL_TIME,
            TODAY,
            WEEK
        }
        #endregion

        #region Data
        /// <summary>
        /// Holds per-call analytics options; a null argument is replaced by the defaults, which
        /// send the event with no extra data.
        /// </summary>
        public class ShowLeaderboardAnalyticsData {
            public bool sendShowEvent;
            public System.Collections.Generic.IDictionary<string, object> showData;

            public ShowLeaderboardAnalyticsData(bool sendShowEvent = true, System.Collections.Generic.IDictionary<string, object> showData = null) {
                this.sendShowEvent = sendShowEvent;
                this.showData = showData;
            }
        }

        public class ReportScoreAnalyticsData {
            public bool sendReportEvent;
            public System.Collections.Generic.IDictionary<string, object> reportData;

            public ReportScoreAnalyticsData(bool sendReportEvent = true, System.Collections.Generic.IDictionary<string, object> reportData = null) {
                this.sendReportEvent = sendReportEvent;
                this.reportData = reportData;
            }
        }
        #endregion

        #region Private and Protected Variables
        private const string GLOBAL_LEADERBOARD_ID = "MAIN_LEADERBOARD";

        /// <summary>
        /// The shared, in-flight show sequence. It is null when no show is running and is reset by
        /// the Finally below once the sequence terminates or loses all subscribers.
        /// </summary>
        private IObservable<Unit> m_ShowLeaderboardObservable = null;
        private GameServicesKit m_GameServicesKit;
        #endregion

        #region Unity and Zenject
        [Inject]
        public LeaderboardKit(GameServicesKit gameServicesKit) {
            m_GameServicesKit = gameServicesKit;
        }
        #endregion

        #region Methods
        public IObservable<Unit> ReportScore(int score, ReportScoreAnalyticsData analyticsData = null) {
            // If the player isn't signed in, IsAuthenticated's error passes straight through and
            // the plugin is never called. Otherwise the inner observable runs the report once the
            // check emits.
            return m_GameServicesKit.IsAuthenticated()
                .SelectMany(
                    Observable.Create<Unit>(
                        observer => {
                            ReportScore(observer, GLOBAL_LEADERBOARD_ID, score, analyticsData);
                            return Disposable.Empty;
                        }
                    )
                );
        }

        public IObservable<Unit> ShowMainLeaderboard(ETimeScope timeScope, ShowLeaderboardAnalyticsData analyticsData = null) {
            IObservable<Unit> myObservable = null;
            m_ShowLeaderboardObservable.NullOrElse(() => {
                // The first caller builds this sequence, and Authenticate may prompt a sign-in
                // before the leaderboard UI opens. Publish and RefCount share one run among
                // everyone who subscribes while it is active, and Finally clears the cache so the
                // next call after it ends builds a fresh one.
                m_ShowLeaderboardObservable = m_GameServicesKit.Authenticate()
                    .SelectMany(
                        Observable.Create<Unit>(
                            observer => {
                                ShowLeaderboard(observer, GLOBAL_LEADERBOARD_ID, ConvertTimeScope(timeScope), analyticsData);
                                return Disposable.Empty;
                            }
                        )
                    ).Finally(()=> {
                        m_ShowLeaderboardObservable = null;
                    })
                    .Publish()
                    .RefCount();

                myObservable = m_ShowLeaderboardObservable;
            }, () => {
                // A show is already in flight, so later callers get the same shared sequence
                // instead of opening the leaderboard a second time.
                myObservable = m_ShowLeaderboardObservable;
            });

            return myObservable;
        }

        /// <summary>
        /// Bridges the plugin's score report to the observer. On success it sends the optional
        /// "report_score" custom event, then one value and completion; on failure it raises a
        /// LeaderboardKitReportScoreFailException with the plugin's error text.
        /// </summary>
        private void ReportScore(IObserver<Unit> observer, string leaderboardGlobalId, int score, ReportScoreAnalyticsData analyticsData) {
            NPBinding.GameServices.ReportScoreWithGlobalID(
                leaderboardGlobalId,
                score,
                (success, error) => {
                    success.IfOrElse(() => {
                        analyticsData.Null(() => {
                            analyticsData = new ReportScoreAnalyticsData();
                        });
                        analyticsData.sendReportEvent.If(() => {
                            AnalyticsEvent.Custom("report_score", analyticsData.reportData);
                        });
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }, () => {
                        observer.OnError(new LeaderboardKitReportScoreFailException(error));
                    });
                }
            );
        }

        private void ShowLeaderboard(IObserver<Unit> observer, string leaderboardGlobalId, eLeaderboardTimeScope timeScope, ShowLeaderboardAnalyticsData analyticsData) {
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardGlobalId, timeScope,
                (error) => {
                    // The plugin signals success with a null error; any error value becomes a
                    // LeaderboardKitShowFailException.
                    error.NullOrElse(() => {
                        analyticsData.Null(() => {
                            analyticsData = new ShowLeaderboardAnalyticsData();
                        });
                        analyticsData.sendShowEvent.If(() => {
                            // Logged as a visit to the leaderboard screen, with showData as extra
                            // parameters.
                            AnalyticsEvent.ScreenVisit(ScreenName.Leaderboard, analyticsData.showData);
                        });
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }, () => {
                        observer.OnError(new LeaderboardKitShowFailException(error));
                    });
                }
            );
        }

        /// <summary>
        /// Maps the kit's enum onto the plugin's, name for name. A value outside the three, such as
        /// a cast integer, is logged and treated as ALL_TIME.
        /// </summary>
        private eLeaderboardTimeScope ConvertTimeScope(ETimeScope timeScope) {
            switch (timeScope) {
                case ETimeScope.ALL_TIME:
                    return eLeaderboardTimeScope.ALL_TIME;
                case ETimeScope.TODAY:
                    return eLeaderboardTimeScope.TODAY;
                case ETimeScope.WEEK:
                    return eLeaderboardTimeScope.WEEK;
            }
            Debug.Log("Unable to convert given Time Scope");
            return eLeaderboardTimeScope.ALL_TIME;
        }
        #endregion
    }
}
