/*
 * Spawns the parallax prefab picked by the injected city index and scrolls it each time an
 * OnPlayerWalkingSignal arrives, for that signal's transitionTime. Start runs SetupParallax before
 * subscribing, so m_FreeParallax is in place before any walking signal is handled. The
 * subscription is added to m_CompositeDisposable.
 */
using System;
using UnityEngine;
using UniRx;
using DG.Tweening;
using TalroRex.Extensions;
using Zenject;

///<summary>
/// Move background layers with parallax when character walks.
///</summary>
public class BackgroundManager : DisposableMonoBehaviour {
    [Inject(Id = GameInstaller.InjectType.CITY_INDEX)]
    private int m_CityIndex;
    
    [SerializeField]
    private GameObject[] m_ParallaxPrefabs = null;
    private FreeParallax m_FreeParallax;
    
    private SignalBus m_SignalBus;
    [SerializeField]
    private float m_ScrollSpeed = 5.0f;

    [Inject]
    public void Init(SignalBus signalBus) {
        m_SignalBus = signalBus;
    }

    private void Start () {
        SetupParallax();
        m_SignalBus.GetStream<OnPlayerWalkingSignal>()
            .Subscribe(x => {
                // MoveBackground returns a cold observable, so this Subscribe is what actually
                // starts the scroll.
                MoveBackground(x.transitionTime).Subscribe();
            })
            .AddTo(m_CompositeDisposable);
    }

    private void SetupParallax() {
        // An index at or past the array length logs an error and leaves m_FreeParallax unset.
        if(m_CityIndex < m_ParallaxPrefabs.Length) {
            var freeParallax = Instantiate(m_ParallaxPrefabs[m_CityIndex]);
            m_FreeParallax = freeParallax.GetComponent<FreeParallax>();
        } else {
            Debug.LogError("Unexpected city index for given array of parallax prefabs");
        }
    }

    public IObservable<Unit> MoveBackground(float transitionTime) {
        IObservable<Unit>  observable = null;
        m_FreeParallax.NotNullOrElse(
            ()=> {
                // Observable.Create defers the tween until subscription, and returning
                // Disposable.Empty means disposing the subscription does not stop a running
                // sequence. Example: with m_ScrollSpeed 5 and transitionTime 1.2, Speed is -5 for
                // 1.2 s, then 0, then one unit is emitted and the stream completes.
                observable = Observable.Create<Unit>(observer =>
                {
                    DOTween.Sequence()
                        .AppendCallback(() => m_FreeParallax.Speed = -m_ScrollSpeed)
                        .AppendInterval(transitionTime)
                        .AppendCallback(() => m_FreeParallax.Speed = 0)
                        .OnComplete(() => {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        });
                    return Disposable.Empty;
                });
            },
            ()=> {
                observable = Observable.ReturnUnit();
            }
        );
        
        return observable;
    }
}
