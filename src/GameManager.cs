using System;
using TalroRex.GameServices;
using TalroRex.Monetization;
using UniRx;
using UnityEngine;
using Zenject;

public class ScoreSignal {}
public class PerfectScoreSignal {}
public class GameOverSignal {}

/// <summary>
/// Judges each stick once the hero stops walking: the perfect mark scores 2, the next stand 1,
/// anything else ends the run.
/// </summary>
public class GameManager : DisposableMonoBehaviour
{
    #region INJECT METHODS
    [Inject]
    private SignalBus m_SignalBus;
    [Inject]
    private StandSpawner m_StandSpawner;
    [Inject]
    private GameData m_GameData;
    [Inject]
    private LeaderboardKit m_LeaderboardKit;
    [Inject]
    private AdsKit m_AdsKit;
    #endregion

    public bool isGameOver = false;
    public bool isGrowable = true;

    private Transform m_Pivot;
    private float m_StickLength;

    private void Awake()
    {
        // Subscribed in Awake because the Rotator fires its first setup in Start.
        m_SignalBus.GetStream<RotatorSetupCompleted>().Subscribe(x => m_Pivot = x.transform).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<StickRotatedSignal>().Subscribe(x => m_StickLength = x.stickLength).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<OnPlayerIdleSignal>().Subscribe(x => Judge()).AddTo(m_CompositeDisposable);
        m_SignalBus.GetStream<OnPlayerResetSignal>().Subscribe(x => isGrowable = true).AddTo(m_CompositeDisposable);
    }

    private void Judge()
    {
        var stickEnd = m_Pivot.position.x + m_StickLength;
        var nextStand = m_StandSpawner.NextStand;

        if (IsInside(nextStand.PerfectCollider, stickEnd))
        {
            m_GameData.score += 2;
            m_SignalBus.Fire<PerfectScoreSignal>();
        }
        else if (IsInside(nextStand.StandCollider, stickEnd))
        {
            m_GameData.score += 1;
            m_SignalBus.Fire<ScoreSignal>();
        }
        else
        {
            GameOver();
        }
    }

    private bool IsInside(Collider2D collider, float x)
    {
        return collider.bounds.min.x <= x && x <= collider.bounds.max.x;
    }

    private void GameOver()
    {
        isGameOver = true;

        if (m_GameData.score > m_GameData.BestScore)
        {
            m_GameData.BestScore = m_GameData.score;
        }

        m_LeaderboardKit.ReportScore(m_GameData.score).Subscribe(x => { }, error => Debug.Log(error.Message));

        m_SignalBus.Fire<GameOverSignal>();
    }

    /// <summary>
    /// True only when the rewarded video was watched to the end.
    /// </summary>
    public IObservable<bool> PlayVideoAds()
    {
        return m_AdsKit.ShowRewardedAd().Select(x => x.result == AdsResult.EAdsResult.COMPLETED);
    }
}
