/*
 * Places and turns the pivot that carries the stick. It snaps to a fixed offset from the screen's
 * left edge, swings to -90 degrees on a punch and to -180 on game over, and stands upright again
 * when a new stick starts growing. After the punch swing it reports the stick's world length
 * through StickRotatedSignal.
 */
using TalroRex.Extensions;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Zenject;

public class Rotator : DisposableMonoBehaviour
{
    #region INJECT METHODS
    [Inject]
    private BoxCollider2D m_BoxCollider2D;
    #endregion
    
    private StickController m_Stick;

    private SignalBus m_SignalBus;
    
    private bool m_isRotating;

    [SerializeField]
    private float m_LeftOffset = 0.75f;

    #region INIT METHODS
    [Inject]
    public void Init(SignalBus signalBus, StickController stickController)
    {
        m_SignalBus = signalBus;
        m_Stick = stickController;
    }
    #endregion

    private void Start()
    {
        Reset(true);

        m_SignalBus.GetStream<GameOverSignal>().Subscribe(x => Fall()).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<ScoreSignal>().Subscribe(x => Reset()).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<PerfectScoreSignal>().Subscribe(x => Reset()).AddTo(m_CompositeDisposable);

        m_SignalBus.GetStream<OnPlayerPunchSignal>().Subscribe(x => Rotate()).AddTo(m_CompositeDisposable);

        // Zeroing the rotation stands the pivot upright before the next stick grows.
        m_SignalBus.GetStream<StickScalingSignal>().Subscribe(x => transform.eulerAngles = Vector3.zero).AddTo(m_CompositeDisposable);
    }

    public void Reset(bool firstSetup = false)
    {
        transform.position = new Vector3(GetX(), transform.position.y, transform.position.z);

        m_SignalBus.Fire(new RotatorSetupCompleted(transform, firstSetup));
    }

    /// <summary>
    /// The top-right corner's world x is the right edge, so negating it gives the left edge when
    /// the camera sits at x = 0. A right edge of 2.8 with the 0.75 offset gives -2.05.
    /// </summary>
    public float GetX()
    {
        var screenPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        return -screenPos.x + m_LeftOffset;
    }

    public void Rotate()
    {
        m_isRotating = true;
        transform.DORotate(new Vector3(0, 0, -90), 0.3f).OnComplete(OnRotateComplete);
    }

    public void Fall()
    {
        m_isRotating = true;
        transform.DORotate(new Vector3(0, 0, -180), 0.3f).OnComplete(OnFallComplete);
    }

    private void OnRotateComplete()
    {
        m_isRotating = false;

        // World length is the collider height times the stick's y scale, for example 2 × 1.5 = 3.
        var stickSize = m_BoxCollider2D.size.y * m_Stick.transform.localScale.y;
        m_SignalBus.Fire(new StickRotatedSignal(stickSize));
    }

    private void OnFallComplete()
    {
        m_isRotating = false;
    }
}
