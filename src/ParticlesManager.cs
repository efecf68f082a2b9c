/*
 * Plays the current city's firework particle system whenever a PerfectScoreSignal arrives. The
 * three systems are injected by string id, and the city index comes from GameInstaller's
 * CITY_INDEX id.
 */
using UnityEngine;
using UniRx;
using Zenject;

///<summary>
/// Manages all particles system in the game.
///</summary>
public class ParticlesManager : DisposableMonoBehaviour {
    [Inject(Id = GameInstaller.InjectType.CITY_INDEX)]
    private int m_CityIndex;

    [Inject(Id = "florence")]
    private ParticleSystem m_FlorenceFirework = null;
    [Inject(Id = "paris")]
    private ParticleSystem m_ParisFirework = null;
    [Inject(Id = "new_york")]
    private ParticleSystem m_NewYorkFirework = null;

    private SignalBus m_SignalBus;

    [Inject] 
    private void Init(SignalBus signalBus) {
        m_SignalBus = signalBus;
    }

    private void Start() {
        // Adding the subscription to m_CompositeDisposable ties its lifetime to that container.
        m_SignalBus.GetStream<PerfectScoreSignal>()
            .Subscribe(x=> {
                PlayFirework();
            })
            .AddTo(m_CompositeDisposable);
    }

    private void PlayFirework() {
        // Index 0 plays the New York firework, 1 plays Florence and 2 plays Paris; any other index
        // plays nothing.
        switch (m_CityIndex)
        {
            case 0:
                m_NewYorkFirework.Play();
                break;
            case 1:
                m_FlorenceFirework.Play();
                break;
            case 2:
                m_ParisFirework.Play();
                break;
            default:
                break;
        }
    }
}
