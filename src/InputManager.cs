/*
 * Turns the first touch into an InputStartSignal and an InputEndSignal, but only while the game
 * manager reports the game as not over and growable. m_IsClicked makes the two signals alternate,
 * so a second began or an unmatched end fires nothing.
 */
using UnityEngine;
using Zenject;

public class InputStartSignal {}
public class InputEndSignal {}

public class InputManager : MonoBehaviour
{
    private GameManager m_GameManager;
    private SignalBus m_SignalBus;
    private bool m_IsClicked;
    
    [Inject]
    public void Init(GameManager gameManager, SignalBus signalBus) {
        m_GameManager = gameManager;
        m_SignalBus = signalBus;
    }

    private void Update()
    {
        // Only touches[0] is read, so other fingers are ignored.
        if (!m_GameManager.isGameOver && m_GameManager.isGrowable && Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if(touch.phase == TouchPhase.Began && !m_IsClicked) {
                StartInput ();
                return;
            }

            if (touch.phase == TouchPhase.Ended && m_IsClicked)
            {
                StopInput();
                return;
            }
        }
    }

    private void StartInput()
    {
        m_SignalBus.Fire<InputStartSignal>();
        m_IsClicked = true;
    }

    private void StopInput()
    {
        m_SignalBus.Fire<InputEndSignal>();
        m_IsClicked = false;
    }
}
