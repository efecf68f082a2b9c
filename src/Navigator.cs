/*
 * Switches between the title and game scenes behind a fade. FadeToScene fades out, loads the
 * scene, and fades back in once Unity reports that scene as loaded. The navigation methods differ
 * only in the GameData state they set first.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Zenject;

public class Navigator
{
    private static readonly GameScene TITLE_SCENE = new GameScene("Title");
    private static readonly GameScene GAME_SCENE = new GameScene("Game");

    GameData m_GameData;
    SceneTransitionManager m_SceneTransitionManager;

    private sealed class GameScene
    {
        public string name;

        public GameScene(string name)
        {
            this.name = name;
        }
    }

    [Inject]
    public void Init(GameData gameData, SceneTransitionManager sceneTransitionManager)
    {
        this.m_GameData = gameData;
        this.m_SceneTransitionManager = sceneTransitionManager;
    }

    public void NavigateToMainMenu()
    {
        FadeToScene(TITLE_SCENE);
    }

    public void NavigateToGame()
    {
        // A new run clears score and isContinuing. ResumeGameAfterVideo keeps the score and sets
        // isContinuing, which turns canRevive false.
        m_GameData.Reset();
        FadeToScene(GAME_SCENE);
    }

    public void ResumeGameAfterVideo()
    {
        m_GameData.isContinuing = true;
        FadeToScene(GAME_SCENE);
    }

    private void FadeToScene(GameScene gameScene)
    {
        // The load starts only after the fade-out tween completes.
        m_SceneTransitionManager.FadeOut().OnComplete(() =>
        {
            LoadScene(gameScene).Subscribe(x =>
            {
                m_SceneTransitionManager.FadeIn();
            });
        });
    }

    private IObservable<Unit> LoadScene(GameScene gameScene)
    {
        return Observable.Create<UnityAction<Scene, LoadSceneMode>>(observer =>
        {
            UnityAction<Scene, LoadSceneMode> callback = null;
            // The callback is declared before it is assigned so the lambda can emit a reference to
            // itself, and downstream code unsubscribes that reference.
            callback = (scene, mode) =>
            {
                observer.OnNext(callback);
                observer.OnCompleted();
            };

            // Subscribing before LoadScene makes sure the sceneLoaded event for this load is not
            // missed.
            SceneManager.sceneLoaded += callback;
            SceneManager.LoadScene(gameScene.name);

            return Disposable.Empty;
        })
        .SelectMany(x =>
        {
            return Observable.Create<Unit>(observer =>
            {
                // Removing the handler stops it from firing again, and from fading in, on later
                // scene loads.
                SceneManager.sceneLoaded -= x;
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                Debug.Log(x.ToString());
                return Disposable.Empty;
            });
        });
    }
}
