/*
 * Grows the stick while input is held and reports when it stops. Input start fires
 * StickScalingSignal, resets the stick to zero height and switches growth on. Update then raises
 * the height each frame until input end, which switches growth off, clears GameManager.isGrowable
 * and fires StickCreatedSignal.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class StickScalingSignal {}
public class StickCreatedSignal {}

public class StickController : DisposableMonoBehaviour
{
    #region INJECT METHODS
    [Inject]
    private GameManager m_GameManager;
    [Inject]
    private SignalBus m_SignalBus;
    [Inject]
    private SpriteRenderer m_StickSprite;
    public SpriteRenderer StickSprite => m_StickSprite;
    #endregion

    private bool m_IsScaling;

    private Vector3 m_OriginalPos;

    private float m_Length;

    private void Start()
    {
        m_IsScaling = false;

        m_OriginalPos = transform.position;

        m_Length = GetComponent<BoxCollider2D>().size.y;

        Reset();

        m_SignalBus.GetStream<ScoreSignal>().Subscribe(x => Reset()).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<PerfectScoreSignal>().Subscribe(x => Reset()).AddTo(m_CompositeDisposable);

        m_SignalBus.GetStream<InputStartSignal>().Subscribe(x => ToScale()).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<InputEndSignal>().Subscribe(x => StopScale()).AddTo(m_CompositeDisposable);
    }

    private void Update()
    {
        if (m_IsScaling)
        {
            Scale();
        }
    }

    public void Reset()
    {
        // A y scale of 0 hides the stick until it grows again.
        transform.localScale = new Vector3(1, 0, 1);
    }

    public void ToScale()
    {
        m_IsScaling = true;

        m_SignalBus.Fire<StickScalingSignal>();
        Reset();
    }

    public void StopScale()
    {
        m_IsScaling = false;
        m_GameManager.isGrowable = false;
        m_SignalBus.Fire<StickCreatedSignal>();
    }

    private void Scale()
    {
        // Height grows by 0.5 scale units per second. The position puts the centre at half the
        // scaled length, keeping the bottom at the parent's origin: with a length of 2 and scale
        // 1, the centre sits at y = 1.
        transform.localScale += Vector3.up * 0.5f * Time.deltaTime;
        transform.localPosition = Vector3.up * m_Length / 2 * transform.localScale.y;
    }
}
