/*
 * Makes two tuning values editable on a ScriptableObject asset and binds them into the Zenject
 * container as primitives tagged with ids.
 */
using Zenject;
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "Installers/GameSettings")]
public class GameSettings : ScriptableObjectInstaller<GameSettings>
{
    [SerializeField]
    private float m_RetryExpiration = 5f;

    [SerializeField]
    private int m_GamesBeforeInterstitialVideo = 5;

    /// <summary>
    /// The ids keep these bindings apart from any other float or int binding, and a consumer must
    /// inject with the matching id.
    /// </summary>
    public enum InjectType
    {
        RETRY_EXPIRATION_TIME,
        GAMES_BEFORE_INTERSTITIAL_VIDEO
    }

    public override void InstallBindings()
    {
        Container.Bind<float>().WithId(InjectType.RETRY_EXPIRATION_TIME).FromInstance(m_RetryExpiration);
        Container.Bind<int>().WithId(InjectType.GAMES_BEFORE_INTERSTITIAL_VIDEO).FromInstance(m_GamesBeforeInterstitialVideo);
    }
}
