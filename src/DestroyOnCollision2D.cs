/*
 * Destroys any object touching this object's 2D collider at the one physics event chosen in
 * collitionType, unless that object's tag is in excludedTags. Each of the four Unity callbacks
 * checks the exclusion list first and then acts only if its own event matches the chosen type, so
 * exactly one of them can ever destroy anything.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider2D))]
public class DestroyOnCollision2D : MonoBehaviour {
    #region Enum
    public enum ECollitionType {
        TRIGGER_ENTER,
        TRIGGER_EXIT,
        COLLISION_ENTER,
        COLLISION_EXIT
    }
    #endregion

    #region Private and Protected Variables
    /// <summary>
    /// Only the callback whose event equals this value destroys anything, and it destroys the other
    /// object, never this one.
    /// </summary>
    [SerializeField] private ECollitionType collitionType = ECollitionType.TRIGGER_ENTER;
    /// <summary>
    /// Tags must match exactly and in full; an empty list excludes nothing.
    /// </summary>
    [SerializeField] private List<string> excludedTags = new List<string>();
    #endregion

    // - Logic
    #region Private and Protected Methods
    // - Unity Methods
    private void OnTriggerEnter2D(Collider2D other) {
        if (excludedTags.Contains(other.gameObject.tag)) {
            return;
        }
        if (collitionType == ECollitionType.TRIGGER_ENTER) {
            Destroy(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (excludedTags.Contains(other.gameObject.tag)) {
            return;
        }
        if (collitionType == ECollitionType.TRIGGER_EXIT) {
            Destroy(other.gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (excludedTags.Contains(other.gameObject.tag)) {
            return;
        }
        if (collitionType == ECollitionType.COLLISION_ENTER) {
            Destroy(other.gameObject);
        }
    }

    private void OnCollisionExit2D(Collision2D other) {
        if (excludedTags.Contains(other.gameObject.tag)) {
            return;
        }
        if (collitionType == ECollitionType.COLLISION_EXIT) {
            Destroy(other.gameObject);
        }
    }
    #endregion
}
