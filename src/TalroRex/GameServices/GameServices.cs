/*
 * Wraps the native game-services plugin's sign-in state in UniRx observables and defines the
 * errors they carry. GameServicesKit gets its settings by injection and, through its
 * IInitializable binding, can sign the player in at launch. Authenticate, SignOut and
 * IsAuthenticated check availability and sign-in state at the moment they are called. Each then
 * returns an observable that completes at once or fails at once, or, for a real sign-in or
 * sign-out, calls the plugin on subscription and reports through its callback.
 */
using TalroRex.Extensions;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Zenject;
using UniRx;
using System;

namespace TalroRex.GameServices {
    #region Exception
    /// <summary>
    /// Base of the kit's errors, and every message starts with its prefix: a failed sign-in with no
    /// detail reads "GameServices Error: Failed to Authenticate. Error: Unknown".
    /// </summary>
    public class GameServiceKitException : Exception {
        public GameServiceKitException(string errorMessage) 
            : base("GameServices Error: " + errorMessage) {
            
        }
    }

    public class GameServicesKitFailAuthException : GameServiceKitException {
        public GameServicesKitFailAuthException(string errorMessage = null) 
            : base("Failed to Authenticate. Error: " + (errorMessage ?? "Unknown")) {
            
        }
    }

    public class GameServicesKitFailSignOutException : GameServiceKitException {
        public GameServicesKitFailSignOutException(string errorMessage = null) 
            : base("Failed to Sign Out. Error: " + (errorMessage ?? "Unknown")) {

        }
    }

    public class GameServicesKitUnavailableException : GameServiceKitException {
        public GameServicesKitUnavailableException(string errorMessage = null)
            : base("Game Services unavailable") {

        }
    }

    public class GameServicesKitNotAuthException : GameServiceKitException {
        public GameServicesKitNotAuthException()
            : base("Player not authenticated to Game Services") {

        }
    }
    #endregion

    public class GameServicesKit : IInitializable {
        #region Variables
        GameServicesSettings m_Settings;
        #endregion

        #region Unity and Zenject
        [Inject]
        public GameServicesKit(GameServicesSettings settings) {
            m_Settings = settings;
        }

        public void Initialize() {
            // Signs in only when the settings ask for it; the subscription is not kept, and the
            // outcome is only logged.
            m_Settings.authenticateAtAppLaunch.If(() => {
                this.Authenticate()
                    .Subscribe(
                        x => {
                            Debug.Log("Player successfully authenticated game services");
                        },
                        ex => {
                            Debug.LogWarning("Player failed to authenticat game services. Error: " + ex.Message);
                        }
                    );
            });
        }
        #endregion

        #region Methods
        public IObservable<Unit> Authenticate() {
            // Filled by whichever branch below runs. Availability and sign-in state are read now,
            // at call time, so a change before subscription is not seen.
            IObservable<Unit> myObservable = null;
            NPBinding.GameServices.IsAvailable().IfNotOrElse(() => {
                myObservable = Observable.Throw<Unit>(new GameServicesKitUnavailableException());
            }, () => {
                NPBinding.GameServices.LocalUser.IsAuthenticated.IfOrElse(() => {
                    // Already signed in: completes with one value and makes no plugin call.
                    myObservable = Observable.ReturnUnit();
                }, () => {
                    // Each subscription starts its own plugin sign-in, and the empty disposable
                    // means unsubscribing does not cancel that plugin call.
                    myObservable = Observable.Create<Unit>(
                        observer => {
                            NPBinding.GameServices.LocalUser.Authenticate((success, error) => {
                                success.IfOrElse(() => {
                                    observer.OnNext(Unit.Default);
                                    observer.OnCompleted();
                                }, () => {
                                    // The plugin's error text, or "Unknown" when it is null, goes
                                    // into the exception message.
                                    observer.OnError(new GameServicesKitFailAuthException(error));
                                });
                            });
                            return Disposable.Empty;
                        }
                    );
                });
            });
            return myObservable;
        }

        public IObservable<Unit> SignOut() {
            IObservable<Unit> myObservable = null;
            NPBinding.GameServices.IsAvailable().IfNotOrElse(() => {
                myObservable = Observable.Throw<Unit>(new GameServicesKitUnavailableException());
            }, () => {
                // Mirrors Authenticate: a player who is not signed in counts as already signed
                // out, so this completes without a plugin call.
                NPBinding.GameServices.LocalUser.IsAuthenticated.IfNotOrElse(() => {
                    myObservable = Observable.ReturnUnit();
                }, () => {
                    myObservable = Observable.Create<Unit>(
                        observer => {
                            NPBinding.GameServices.LocalUser.SignOut((success, error) => {
                                success.IfOrElse(() => {
                                    observer.OnNext(Unit.Default);
                                    observer.OnCompleted();
                                }, () => {
                                    observer.OnError(new GameServicesKitFailSignOutException(error));
                                });
                            });
                            return Disposable.Empty;
                        }
                    );
                });
            });
            return myObservable;
        }

        /// <summary>
        /// Emits one value and completes if the services are available and the player is signed in;
        /// otherwise it fails with NotAuth or Unavailable. Unlike Authenticate, it never starts a
        /// sign-in.
        /// </summary>
        public IObservable<Unit> IsAuthenticated() {
            IObservable<Unit> result = null;
            NPBinding.GameServices.IsAvailable().IfOrElse(() => {
                NPBinding.GameServices.LocalUser.IsAuthenticated.IfOrElse(() => {
                    result = Observable.ReturnUnit();
                }, () => {
                    result = Observable.Throw<Unit>(new GameServicesKitNotAuthException());
                });
            }, () => {
                result = Observable.Throw<Unit>(new GameServicesKitUnavailableException());
            });
            return result;
        }
        #endregion
    }
}
