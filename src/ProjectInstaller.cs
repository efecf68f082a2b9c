/*
 * Configures the project-wide Zenject container. It installs the signal bus, declares the game's
 * signals, and registers the shared services as singletons. The two manager prefabs are
 * instantiated and bound NonLazy, so they exist as soon as the container is built.
 */
using UnityEngine;
using Zenject;

public class ProjectInstaller : MonoInstaller<ProjectInstaller>
{
    [SerializeField]
    private GameObject m_SoundManager;

    [SerializeField]
    private GameObject m_SceneTransitionManager;

    public override void InstallBindings()
    {
        // The bus is installed ahead of the signal declarations, which Zenject requires it for.
        Container.Install<SignalBusInstaller>();

        Container.DeclareSignal<StickScalingSignal>();
        Container.DeclareSignal<StickRotatedSignal>();
        Container.DeclareSignal<StickCreatedSignal>();

        Container.DeclareSignal<OnPlayerWalkingSignal>();
        Container.DeclareSignal<OnPlayerIdleSignal>();
        Container.DeclareSignal<OnPlayerResetSignal>();
        Container.DeclareSignal<OnPlayerPunchSignal>();
        Container.DeclareSignal<OnPlayerDeathSignal>();

        Container.DeclareSignal<ScoreSignal>();
        Container.DeclareSignal<PerfectScoreSignal>();
        Container.DeclareSignal<GameOverSignal>();
        Container.DeclareSignal<InputStartSignal>();
        Container.DeclareSignal<InputEndSignal>();
        Container.DeclareSignal<RotatorSetupCompleted>();

        Container.Bind<SoundManager>().FromComponentInNewPrefab(m_SoundManager).AsSingle().NonLazy();
        Container.Bind<SceneTransitionManager>().FromComponentInNewPrefab(m_SceneTransitionManager).AsSingle().NonLazy();

        Container.Bind<GameData>().AsSingle();
        // Navigator receives this GameData and the SceneTransitionManager singleton through its
        // injected Init.
        Container.Bind<Navigator>().AsSingle();

        // Binding the interfaces as well registers IDisposable, so the container calls Dispose on
        // NoAdsHelper when it is torn down.
        Container.BindInterfacesAndSelfTo<NoAdsHelper>().AsSingle();
    }
}
