/*
 * Zenject installer asset that binds the game-services settings stored in the asset, and binds
 * each service kit as one shared instance.
 */
using TalroRex.GameServices;
using Zenject;
using UnityEngine;

namespace TalroRex {
    [CreateAssetMenu(fileName = "GameKitSettings", menuName = "Installers/GameKitSettings")]
    public class GameKitSettings : ScriptableObjectInstaller<GameKitSettings> {
        #region Serializable Fields
        [SerializeField] private GameServicesSettings m_GameServicesSettings;
        #endregion

        // - Zenject
        #region Public and Protected Methods and Functions
        public override void InstallBindings() {
            Container
                .Bind<GameServicesSettings>()
                .FromInstance(m_GameServicesSettings);

            Container
                .Bind<GameServicesKit>()
                .AsSingle();
            // Exposes the same GameServicesKit singleton as IInitializable, so Zenject calls
            // Initialize on that instance rather than on a second copy.
            Container
                .Bind<IInitializable>()
                .To<GameServicesKit>()
                .FromResolve();

            // LeaderboardKit's constructor takes a GameServicesKit, which the single binding above
            // supplies.
            Container
                .Bind<LeaderboardKit>()
                .AsSingle();

            Container
                .Bind<Monetization.BillingKit>()
                .AsSingle();

            Container
                .Bind<Monetization.AdsKit>()
                .AsSingle();

            Container
                .Bind<Utilities.RateMyAppKit>()
                .AsSingle();
        }
        #endregion
    }
}
