/*
 * Drives the in-game score display and the end-of-run screens. While playing, bus signals update
 * the score, pop the perfect banner and fade the tutorial. On player death it chooses between a
 * timed retry panel that offers a rewarded video and the plain game-over panel. The retry
 * countdown is one DOTween sequence: ShowRetry builds it, and the video-ad handlers pause and
 * resume it. Each fresh game start also moves a counter that decides when an interstitial video
 * plays.
 */
using System;
using TalroRex.Extensions;
using TalroRex.GameServices;
using TalroRex.Monetization;
using TalroRex.Utilities;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GameUI : DisposableMonoBehaviour
{
    #region INJECT METHODS

    [Inject(Id = "current_score_panel")]
    private RectTransform m_CurrentScorePanel;
    [Inject(Id = "game_over_canvas_group")]
    private CanvasGroup m_GameOverCanvasGroup;
    [Inject(Id = "retry_canvas_group")]
    private CanvasGroup m_RetryCanvasGroup;
    [Inject(Id = "retry_timer_image_filler")]
    private Image m_RetryTimerImageFiller;
    [Inject(Id = "summary_score_panel")]
    private RectTransform m_SummaryScorePanel;
    [Inject(Id = "top_cover")]
    private RectTransform m_TopCover;

    [Inject(Id = "restart_button")]
    private Button m_RestartButton;
    [Inject(Id = "leaderboard_button")]
    private Button m_LeaderboardButton;
    [Inject(Id = "video_button")]
    private Button m_VideoButton;

    [Inject(Id = "score_text")]
    private Text m_ScoreText;
    [Inject(Id = "result_score")]
    private Text m_ResultScore;
    [Inject(Id = "result_best_score")]
    private Text m_ResultBestScore;
    [Inject(Id = "rate_button")]
    private Button m_RateButton;
    [Inject(Id = "perfect_text")]
    private Text m_PerfectText;
    [Inject(Id = "tutorial")]
    private Text m_Tutorial;

    /// <summary>
    /// Seconds the retry timer image takes to fill from 0 to 1 before the retry panel gives way to
    /// game over.
    /// </summary>
    [Inject(Id = GameSettings.InjectType.RETRY_EXPIRATION_TIME)]
    private float m_RetryExpiration;
    /// <summary>
    /// Number of fresh game starts counted before an interstitial plays; see
    /// ShowVideoInterstitialIfNeeded.
    /// </summary>
    [Inject(Id = GameSettings.InjectType.GAMES_BEFORE_INTERSTITIAL_VIDEO)]
    private int m_GamesBeforeInterstitialVideo;

    [Inject(Id = GameInstaller.InjectType.CITY_INDEX)]
    private int m_CityIndex;

    #endregion

    private GameManager m_GameManager;
    private SoundManager m_SoundManager;
    private LeaderboardKit m_LeaderboardKit;
    private RateMyAppKit m_RateMyAppKit;
    private AdsKit m_AdsKit;
    private GameData m_GameData;
    private Navigator m_Navigator;
    private SceneTransitionManager m_SceneTransitionManager;
    private NoAdsHelper m_NoAdsHelper;
    private SignalBus m_SignalBus;

    /// <summary>
    /// Live retry countdown. It is null before ShowRetry and again once the countdown finishes, so
    /// the NotNull-guarded pause and resume do nothing outside that window.
    /// </summary>
    private Sequence m_RetryExpirationSequence;
    /// <summary>
    /// Never auto-killed, so every perfect score can restart the same sequence.
    /// </summary>
    private Sequence m_PerfectSequence;

    #region INIT METHODS

    [Inject]
    public void Init(GameManager gameManager, SoundManager soundManager, LeaderboardKit leaderboardKit,
        RateMyAppKit rateMyAppKit, AdsKit adsKit, GameData gameData, Navigator navigator,
        SceneTransitionManager sceneTransitionManager, NoAdsHelper noAdsHelper, SignalBus signalBus)
    {
        m_GameManager = gameManager;
        m_SoundManager = soundManager;
        m_LeaderboardKit = leaderboardKit;
        m_RateMyAppKit = rateMyAppKit;
        m_AdsKit = adsKit;
        m_GameData = gameData;
        m_Navigator = navigator;
        m_SceneTransitionManager = sceneTransitionManager;
        m_NoAdsHelper = noAdsHelper;
        m_SignalBus = signalBus;
    }


    #endregion

    /// <summary>
    /// Both end panels start inactive, non-interactable and transparent, so later code only flips
    /// them on. The timer fill starts empty to match the countdown's 0-to-1 tween.
    /// </summary>
    private void Start()
    {
        m_GameOverCanvasGroup.gameObject.SetActive(false);
        m_GameOverCanvasGroup.interactable = false;
        m_GameOverCanvasGroup.alpha = 0;

        m_RetryCanvasGroup.gameObject.SetActive(false);
        m_RetryCanvasGroup.interactable = false;
        m_RetryCanvasGroup.alpha = 0;

        m_SummaryScorePanel.gameObject.SetActive(false);

        m_RetryTimerImageFiller.fillAmount = 0;

        m_TopCover.gameObject.SetActive(false);

        m_ScoreText.text = string.Empty + m_GameData.score;

        m_Tutorial.color = GetTextColor();

        SetupButton();
        SetupPerfectSequence();

        ShowVideoInterstitialIfNeeded();

        m_SignalBus.GetStream<OnPlayerDeathSignal>().Subscribe(x => GameOver()).AddTo(m_CompositeDisposable);

        m_SignalBus.GetStream<PerfectScoreSignal>().Subscribe(x =>
        {
            ShowPerfect();
            HideTutorial();
        }).AddTo(m_CompositeDisposable);

        m_SignalBus.GetStream<ScoreSignal>().Subscribe(x =>
        {
            ShowScore();
            HideTutorial();
        }).AddTo(m_CompositeDisposable);
    }

    /// <summary>
    /// Counts only fresh starts, where isContinuing is false, and plays an interstitial once the
    /// counter reaches the threshold, then resets it to zero. With a threshold of 3, the first
    /// three starts raise the counter to 3 and the fourth plays the video. The no-ads flag skips
    /// both the ad and the counting.
    /// </summary>
    private void ShowVideoInterstitialIfNeeded()
    {
        if (!m_NoAdsHelper.noAds.Value)
        {
            if (!m_GameData.isContinuing && m_GameData.gamesTillLastInterstitial >= m_GamesBeforeInterstitialVideo)
            {
                m_GameData.gamesTillLastInterstitial = 0;
                m_AdsKit.ShowVideoInterstitial().Subscribe();
            }
            else if (!m_GameData.isContinuing)
            {
                m_GameData.gamesTillLastInterstitial++;
            }
        }
    }

    private void SetupButton()
    {
        m_RestartButton.onClick.AddListener(Restart);
        m_LeaderboardButton.onClick.AddListener(ShowLeaderboard);
        m_VideoButton.onClick.AddListener(ShowVideoAds);
        m_RateButton.onClick.AddListener(Rate);

        // The looping punch (-1 loops forever) is paused at once. ShowRetry restarts it, so the
        // video button pulses only once the retry panel has been shown.
        m_VideoButton.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 1f, 1).SetLoops(-1);
        m_VideoButton.transform.DOPause();
    }

    private void SetupPerfectSequence()
    {
        // Sets alpha to 1, grows to full size in 0.4 s, punches for 0.1 s, holds for 1 s and fades
        // out over 1 s, about 2.5 s in all. It is paused at creation, so nothing shows until
        // ShowPerfect restarts it.
        m_PerfectSequence = DOTween.Sequence()
            .AppendCallback(() => //fade in
            {
                m_PerfectText.color = new Color(m_PerfectText.color.r, m_PerfectText.color.g, m_PerfectText.color.b, 1);
            })
            .Append(m_PerfectText.rectTransform.DOScale(1, 0.4f))
            .Append(m_PerfectText.rectTransform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.1f, 1))
            .AppendInterval(1)
            .Append(m_PerfectText.DOFade(0, 1)) //fade out
            .SetAutoKill(false)
            .Pause();
    }

    private void Restart()
    {
        m_SoundManager.MakeClickSound();
        m_Navigator.NavigateToGame();
    }

    private void Quit()
    {
        m_SoundManager.MakeClickSound();
        m_Navigator.NavigateToMainMenu();
    }

    private void ShowLeaderboard()
    {
        m_LeaderboardKit.ShowMainLeaderboard(LeaderboardKit.ETimeScope.ALL_TIME).Subscribe();
    }

    private void Rate()
    {
        m_RateMyAppKit.ShowRateMyApp();
    }

    private void ShowVideoAds()
    {
        // pause retry countdown
        m_RetryExpirationSequence.NotNull(() => m_RetryExpirationSequence.Pause());

        // block clicking until rewarded
        m_TopCover.gameObject.SetActive(true);

        // A rewarded result hands control to the navigator and leaves the cover up. An unrewarded
        // result or an error goes to ResumeRetry, which restarts the countdown from where it was
        // paused.
        m_GameManager.PlayVideoAds().Subscribe(result =>
        {
            result.IfOrElse(() =>
            {
                m_Navigator.ResumeGameAfterVideo();
            }, ResumeRetry);
        }, error => ResumeRetry());
    }

    /// <summary>
    /// A video that gave no reward lifts the cover and lets the retry countdown run on.
    /// </summary>
    private void ResumeRetry()
    {
        m_TopCover.gameObject.SetActive(false);
        m_RetryExpirationSequence.NotNull(() => m_RetryExpirationSequence.Play());
    }

    /// <summary>
    /// Retry needs both a ready rewarded video and canRevive. A failing readiness check falls back
    /// to game over.
    /// </summary>
    public void GameOver()
    {
        m_AdsKit.IsVideoRewardReady().Subscribe(available =>
        {
            if (available && m_GameData.canRevive)
            {
                ShowRetry();
            }
            else
            {
                ShowGameOver();
            }
        }, error =>
        {
            // fallback game-over
            ShowGameOver();
        });
    }

    private void ShowGameOver()
    {
        ShowScoreSummary();

        m_RetryCanvasGroup.gameObject.SetActive(false);
        m_RetryCanvasGroup.interactable = false;
        m_RetryCanvasGroup.alpha = 0;

        m_GameOverCanvasGroup.gameObject.SetActive(true);
        m_GameOverCanvasGroup.interactable = true;
        m_GameOverCanvasGroup.alpha = 1;
    }

    private void ShowRetry()
    {
        ShowScoreSummary();

        m_GameOverCanvasGroup.gameObject.SetActive(false);
        m_GameOverCanvasGroup.interactable = false;
        m_GameOverCanvasGroup.alpha = 0;

        m_RetryCanvasGroup.gameObject.SetActive(true);
        m_RetryCanvasGroup.interactable = true;
        m_RetryCanvasGroup.alpha = 1;

        m_VideoButton.transform.DORestart(true);

        // When the fill completes, the retry panel loses input before its 1 s fade, so a late tap
        // cannot start a video. The game-over panel is then activated at the alpha of 0 set above
        // and faded in over 1 s. It becomes interactable only at the end, when the field is
        // cleared.
        m_RetryExpirationSequence = DOTween.Sequence()
            .Append(m_RetryTimerImageFiller.DOFillAmount(1, m_RetryExpiration).SetEase(Ease.Linear))
            .AppendCallback(() =>
            {
                m_RetryCanvasGroup.interactable = false;
            })
            .Append(m_RetryCanvasGroup.DOFade(0, 1).SetEase(Ease.Linear))
            .AppendCallback(() =>
            {
                m_RetryCanvasGroup.gameObject.SetActive(false);
                m_GameOverCanvasGroup.gameObject.SetActive(true);
            })
            .Append(m_GameOverCanvasGroup.DOFade(1, 1).SetEase(Ease.Linear))
            .AppendCallback(() =>
            {
                m_GameOverCanvasGroup.interactable = true;
                m_RetryExpirationSequence = null;
            });
    }

    private void ShowScoreSummary()
    {
        m_CurrentScorePanel.gameObject.SetActive(false);
        m_SummaryScorePanel.gameObject.SetActive(true);

        m_ResultScore.text = string.Empty + m_GameData.score;
        m_ResultBestScore.text = string.Empty + m_GameData.BestScore;
    }

    private void UpdateScoreText()
    {
        m_ScoreText.text = m_GameData.score.ToString();
    }

    public void ShowScore()
    {
        UpdateScoreText();
        m_ScoreText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0), 0.3f, 50, 40);
    }

    /// <summary>
    /// A perfect gives the score a larger punch than a normal point and replays the banner in the
    /// city's text color.
    /// </summary>
    private void ShowPerfect()
    {
        UpdateScoreText();

        m_PerfectText.color = GetTextColor();
        m_ScoreText.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 1);

        m_PerfectSequence.NotNull(() =>
        {
            // Zeroing the scale before the restart lets the banner grow in from nothing each time.
            m_PerfectText.rectTransform.localScale = Vector3.zero;
            m_PerfectSequence.Restart(true);
        });
    }

    private void HideTutorial()
    {
        // An alpha of 0 means the tutorial is already hidden, so later points start no further
        // fades.
        if (m_Tutorial.color.a != 0)
        {
            m_Tutorial.DOFade(0, 0.3f);
        }
    }

    /// <summary>
    /// City 0 gets one color, and cities 1 and 2 share another. Any other index returns new
    /// Color(), whose alpha is 0.
    /// </summary>
    private Color GetTextColor()
    {
        var color = new Color();

        switch (m_CityIndex)
        {
            case 0:
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                break;
            case 1:
                ColorUtility.TryParseHtmlString("#4A4A4A", out color);
                break;
            case 2:
                ColorUtility.TryParseHtmlString("#4A4A4A", out color);
                break;
        }

        return color;
    }
}
