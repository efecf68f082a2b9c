/*
 * Drives the player on the SignalBus: it walks along a rotated stick, punches when a stick is
 * created, falls on game over and returns home after rotator setup. A walk publishes its duration
 * in OnPlayerWalkingSignal before tweening, so listeners can move for the same time. When the walk
 * finishes it fires OnPlayerIdleSignal, and when a fall finishes it fires OnPlayerDeathSignal.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using Zenject;

public struct OnPlayerWalkingSignal {
    public float transitionTime;
    public OnPlayerWalkingSignal(float transitionTime) {
        this.transitionTime = transitionTime;
    }
}

public class OnPlayerPunchSignal {}
public class OnPlayerIdleSignal {}
public class OnPlayerResetSignal {}
public class OnPlayerDeathSignal {}

/// <summary>
/// Carries the rotator's transform and a flag saying whether this is the first setup, which decides
/// if PlayerAnimator snaps or tweens home.
/// </summary>
public struct RotatorSetupCompleted {
    public Transform transform;
    public bool firstSetup;

    public RotatorSetupCompleted(Transform transform, bool firstSetup) {
        this.transform = transform;
        this.firstSetup = firstSetup;
    }
}

#pragma warning disable 414
public class PlayerAnimator : DisposableMonoBehaviour
{
    [SerializeField]
    private float m_Speed = 3.0f;
    [SerializeField]
    private float m_GoOffset = 0.1f;

    private Vector3 m_OriginalPos;
    private Animator m_Animator;
    private SignalBus m_SignalBus;

    [Inject]
    public void Init(Animator animator, SignalBus signalBus) {
        m_Animator = animator;
        m_SignalBus = signalBus;
    }

    private void Awake()
    {
        // This is subscribed in Awake, earlier than the Start subscriptions, so a setup signal
        // raised before this object's Start still repositions it.
        m_SignalBus.GetStream<RotatorSetupCompleted>()
            .Subscribe(x=> {
                Reset(x.transform, x.firstSetup);
            })
            .AddTo(m_CompositeDisposable);
    }

    private void Start()
    {
        m_SignalBus.GetStream<StickRotatedSignal>()
            .Subscribe(x=> {
                Walk(x.stickLength);
            })
            .AddTo(m_CompositeDisposable);

        m_SignalBus.GetStream<StickCreatedSignal>()
            .Subscribe(x=> {
                Punch();
            })
            .AddTo(m_CompositeDisposable);
        
        m_SignalBus.GetStream<GameOverSignal>()
            .Subscribe(x=> {
                Fall();
            })
            .AddTo(m_CompositeDisposable);
    }

    private void Walk(float stickLength)
    {
        Vector3 max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        m_Animator.SetTrigger("walk");
 
        // The expression reduces to max.x, the world x of the screen's right edge, which caps the
        // walk. Example: x -2, stickLength 3, m_GoOffset 0.1 and max.x 4 give walkToX 1.1 and
        // distance 3.1, which takes about 1.03 s at speed 3.
        float newPosX = transform.position.x + (((max.x * 2) - (transform.position.x + max.x)));
        float walkToX = Mathf.Min (transform.position.x + stickLength + m_GoOffset, newPosX);
        float distance = walkToX - transform.position.x;
        float walkingTime = Mathf.Abs(distance) / m_Speed;

        m_SignalBus.Fire(new OnPlayerWalkingSignal (walkingTime));

        transform.DOMoveX(walkToX, walkingTime)
            .SetEase(Ease.Linear)
            .OnComplete(()=> {Idle();});
    }

    private void Punch() {
        m_Animator.SetTrigger("punch");
    }

    // Anim Event
    public void OnPunchEndEvent() {
        m_SignalBus.Fire<OnPlayerPunchSignal>();
    }

    private void Idle() {
        m_Animator.SetTrigger("idle");
        m_SignalBus.Fire<OnPlayerIdleSignal>();
    }

    private void Fall() {
        // The player drops by the camera's orthographic size, half the view height, over 0.5 s.
        float fallingHeight = transform.position.y - Camera.main.orthographicSize;
        
        transform.DOMoveY(fallingHeight, 0.5f)
            .OnComplete(Death);
    }

    private void Death() {
        m_SignalBus.Fire<OnPlayerDeathSignal>();
    }

    private void Reset(Transform rotatorTransform, bool firstSetup) {
        Vector3 walkHomePos = new Vector3(rotatorTransform.position.x - m_GoOffset, transform.position.y, transform.position.z);

        // The first setup snaps into place and fires no signal. Later setups tween for 0.5 s and
        // fire OnPlayerResetSignal only when the tween completes.
        if(firstSetup) {
            transform.position = walkHomePos;
        } else {
            transform.DOMove(walkHomePos, 0.5f)
                .OnComplete(()=> {
                    m_SignalBus.Fire<OnPlayerResetSignal>();
                });   
        }
    }
}
