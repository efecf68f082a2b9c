/*
 * Represents one stand. Start picks a random sprite and a matching perfect-zone colour and
 * measures the view width. The public methods slide m_RootTransform into place or off screen,
 * destroying it there. Widths come from this object's BoxCollider2D size and scale, while movement
 * is applied to the root.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TalroRex.Extensions;
using Zenject;

public struct StickRotatedSignal {
    public float stickLength;

    public StickRotatedSignal(float stickLength) {
        this.stickLength = stickLength;
    }
}

#pragma warning disable 414
public class Stand : MonoBehaviour
{
    [SerializeField]
    private Sprite[] standSprites = null;
    private float screenWidth;
    
    [Inject(Id = "stand_collider")]
    private BoxCollider2D m_StandCollider;
    public BoxCollider2D StandCollider {
        get {
            return m_StandCollider;
        }
        private set {

        }
    }
    [Inject(Id = "stand_perfect_collider")]
    private BoxCollider2D m_PerfectCollider;
    public BoxCollider2D PerfectCollider {
        get {
            return m_PerfectCollider;
        }
        private set {

        }
    }
    [Inject(Id = "stand_perfect_renderer")]
    private SpriteRenderer m_PerfectSpriteRenderer;
    [SerializeField]
    private Color[] m_PerfectColors;

    [Inject(Id = "stand_root")]
    private Transform m_RootTransform;
    public Transform RootTransform {
        get {
            return m_RootTransform;
        }
        private set {

        }
    }

    private void Start() {
        // Full view width in world units is 2 × aspect × orthographic size, so aspect 0.5 and size
        // 5 give 5. It is set only here, so the move methods see 0 if they are called before
        // Start.
        screenWidth = 2f * Camera.main.aspect * Camera.main.orthographicSize;
        int randomSpriteIndex = UnityEngine.Random.Range(0, standSprites.Length);
        GetComponent<SpriteRenderer>().sprite = standSprites [randomSpriteIndex];
        // The perfect colour uses the same index as the sprite, with the first entry or green
        // supplied as fallbacks.
        Color defaultColor = m_PerfectColors.FirstOrElse(() => Color.green);
        m_PerfectSpriteRenderer.color = m_PerfectColors.GetOrElse (randomSpriteIndex, () => defaultColor);
    }

    public void Reset() {
        // Sets x to -screenWidth plus half the scaled collider width, so a centred stand's left
        // edge sits at -screenWidth.
        float setupX = -screenWidth + GetComponent<BoxCollider2D>().size.x * transform.localScale.x / 2f;
        m_RootTransform.transform.position = new Vector3(setupX, transform.position.y, transform.position.z);
    }

    public void MoveToStart( bool animated = true) {
        float moveToX = -screenWidth/2f + GetComponent<BoxCollider2D>().size.x * transform.localScale.x / 2f;
        GameObject rotatorObj = GameObject.Find("Rotator");
        // When a Rotator object exists, the stand's right edge is lined up with Rotator.GetX().
        // Otherwise its left edge goes half a screen width left of x 0.
        if(rotatorObj != null) {
             moveToX = rotatorObj.GetComponent<Rotator>().GetX() - GetComponent<BoxCollider2D>().size.x * transform.localScale.x / 2f;
        }
        if(animated) {
            m_RootTransform.DOMoveX(moveToX, 0.5f);
        } else {
            m_RootTransform.transform.position = new Vector3(moveToX, transform.position.y, transform.position.z);
        }
    }

    public void MoveToDestroy() {
        m_RootTransform.transform.DOMoveX(-screenWidth, 0.5f)
            .OnComplete(OnMoveToDestroyComplete);
    }

    public void MoveDistance(float distance) {
        m_RootTransform.transform.DOMoveX(transform.position.x - screenWidth, 0.5f)
            .OnComplete(CheckDestroy);
    }

    private void OnMoveToDestroyComplete() {
        Destroy(m_RootTransform.gameObject);
    }

    private void CheckDestroy() {
        // The root is destroyed only if it ended up past -screenWidth.
        if ( m_RootTransform.transform.position.x < -screenWidth)
            Destroy(m_RootTransform.gameObject);
    }

    public class Factory : PlaceholderFactory<bool,Stand>
    {
    }
}
