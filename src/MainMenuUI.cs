/*
 * Builds the main menu's behaviour from Zenject-injected buttons, animators and services. Start
 * shows the sound toggle that matches the current sound state and wires every button click through
 * UniRx to a small handler. Each handler hands off to a service: sound, navigation, settings
 * animation or the no-ads helper. All subscriptions are added to the inherited composite
 * disposable. Start also begins an endless bobbing tween on the play button and plays the intro
 * animation only while a GameData flag allows it.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;
using TalroRex.Extensions;
using DG.Tweening;

public class MainMenuUI : DisposableMonoBehaviour
{
    /// <summary>
    /// Zenject fills these fields from bindings tagged with the matching Id, while the services
    /// below arrive through the Init method instead.
    /// </summary>
    [Inject(Id = "play_button")]
    Button m_PlayButton;

    [Inject(Id = "sound_on")]
    Button m_SoundOn;

    [Inject(Id = "sound_off")]
    Button m_SoundOff;

    [Inject(Id = "settings_button")]
    Button m_SettingsButton;

    [Inject(Id = "no_ads_button")]
    Button m_NoAdsButton;

    [Inject(Id = "restore_purchases_button")]
    Button m_RestorePurchasesButton;

    [Inject(Id = "settings_animator")]
    Animator m_SettingsAnimator;

    SoundManager m_SoundManager;

    Navigator m_Navigator;

    TalroRex.Monetization.BillingKit m_BillingKit;

    GameData m_GameData;

    NoAdsHelper m_NoAdsHelper;

    Animator m_CanvasAnimator;

    /// <summary>
    /// Hashing the trigger names once lets SetTrigger take an int rather than hash the string on
    /// each call.
    /// </summary>
    int m_IntroAnimationTriggerStartId = Animator.StringToHash("StartIntro");

    int m_SettingsAnimationTriggerPressedId = Animator.StringToHash("SettingsPressed");

    /// <summary>
    /// The full vertical travel of the play button's bob; the tween centres it by first dropping
    /// the button half this distance.
    /// </summary>
    [SerializeField]
    float m_PlayButtonAnimationRange = 60f;

    [Inject]
    public void Init(SoundManager soundManager, Navigator navigator, TalroRex.Monetization.BillingKit billingKit, GameData gameData, NoAdsHelper noAdsHelper, Animator canvasAnimator)
    {
        m_SoundManager = soundManager;
        m_Navigator = navigator;
        m_BillingKit = billingKit;
        m_GameData = gameData;
        m_NoAdsHelper = noAdsHelper;
        m_CanvasAnimator = canvasAnimator;
    }

    void Start()
    {
        m_SoundOn.gameObject.SetActive(m_SoundManager.IsSoundOn);
        m_SoundOff.gameObject.SetActive(!m_SoundManager.IsSoundOn);
        m_SoundOn.OnClickAsObservable().Subscribe(x =>
        {
            m_SoundManager.DisableSound();
        }).AddTo(m_CompositeDisposable);
        m_SoundOff.OnClickAsObservable().Subscribe(x =>
        {
            m_SoundManager.EnableSound();
        }).AddTo(m_CompositeDisposable);
        m_PlayButton.OnClickAsObservable().Subscribe(x => { PlayGame(); }).AddTo(m_CompositeDisposable);
        m_SettingsButton.OnClickAsObservable().Subscribe(x => { ShowSettings(); }).AddTo(m_CompositeDisposable);
        m_NoAdsButton.OnClickAsObservable().Subscribe(x => { PurchaseNoAds(); }).AddTo(m_CompositeDisposable);
        m_RestorePurchasesButton.OnClickAsObservable().Subscribe(x =>
        {
            RestorePurchases();
        }).AddTo(m_CompositeDisposable);
        // Hides the No Ads button whenever the helper reports the purchase, including after a
        // restore.
        m_NoAdsHelper.noAds.Subscribe(noAdsPurchased => {
            m_NoAdsButton.gameObject.SetActive(!noAdsPurchased);
        }).AddTo(m_CompositeDisposable);
        AnimatePlayButton();
        // Clearing the flag inside the action means a later Start that reads this flag skips the
        // intro.
        m_GameData.shouldShowMenuIntro.If(() =>
        {
            m_GameData.shouldShowMenuIntro = false;
            m_CanvasAnimator.SetTrigger(m_IntroAnimationTriggerStartId);
        });
    }

    void AnimatePlayButton()
    {
        // With the default range of 60, the button drops 30 units here, then moves 60 up and 60
        // back down, each leg taking 1.5 s at linear speed. SetLoops(-1) repeats this forever, so
        // it swings evenly around its starting height.
        m_PlayButton.transform.position = new Vector3(m_PlayButton.transform.position.x, m_PlayButton.transform.position.y - m_PlayButtonAnimationRange / 2, m_PlayButton.transform.position.z);
        DOTween.Sequence()
                .Append(m_PlayButton.transform.DOBlendableLocalMoveBy(new Vector3(0, m_PlayButtonAnimationRange, 0), 1.5f).SetEase(Ease.Linear))
                .Append(m_PlayButton.transform.DOBlendableLocalMoveBy(new Vector3(0, -m_PlayButtonAnimationRange, 0), 1.5f).SetEase(Ease.Linear))
                .SetLoops(-1);
    }

    void PlayGame()
    {
        m_SoundManager.MakeClickSound();
        m_Navigator.NavigateToGame();
    }

    void ShowSettings()
    {
        m_SettingsAnimator.SetTrigger(m_SettingsAnimationTriggerPressedId);
    }

    void PurchaseNoAds()
    {
        m_NoAdsHelper.PurchaseNoAds();
    }

    void RestorePurchases()
    {
        m_NoAdsHelper.RestoreNoAds();
    }
}
