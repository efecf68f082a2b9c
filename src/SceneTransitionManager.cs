/*
 * Fades the injected image between opaque and clear over one second. Each call forces the start
 * alpha first and returns the Tweener so callers can chain on it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;

public class SceneTransitionManager : MonoBehaviour {
    [Inject(Id = "fade")]
    private Image m_Image;

    public Tweener FadeIn()
    {
        var col = m_Image.color;
        col.a = 1.0f;
        m_Image.color = col;
        return m_Image.DOFade(0.0f, 1.0f);
    }
    public Tweener FadeOut()
    {
        var col = m_Image.color;
        col.a = 0.0f;
        m_Image.color = col;
        return m_Image.DOFade(1.0f, 1.0f);
    }
}
