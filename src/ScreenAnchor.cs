/*
 * Snaps a GameObject to one screen edge once, on Awake. It converts the screen's top-right pixel
 * to world space through the main camera and moves only the axis for the chosen edge, inset by
 * m_Padding.
 */
using UnityEngine;

public class ScreenAnchor : MonoBehaviour {
	/// <summary>
	/// World-space distance moved inward from the chosen edge.
	/// </summary>
	[SerializeField] private float m_Padding;
	[SerializeField] private EAnchorPosition m_AnchorPosition = EAnchorPosition.LEFT;

	public enum EAnchorPosition {
		TOP,
		LEFT,
		RIGHT,
		BOTTOM
	}

	private void Awake () {
        // Left and bottom are taken as the negatives of this corner, which matches the screen only
        // when the camera is centred on the world origin.
        var topRightCorner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        switch(m_AnchorPosition) {
            case EAnchorPosition.TOP: {
                transform.position = new Vector3(transform.position.x, topRightCorner.y - m_Padding, transform.position.z);
                break;
            }
            case EAnchorPosition.LEFT: {	
                transform.position = new Vector3(-topRightCorner.x + m_Padding, transform.position.y, transform.position.z);
                break;
            }
            case EAnchorPosition.RIGHT: {
                transform.position = new Vector3(topRightCorner.x - m_Padding, transform.position.y, transform.position.z);
                break;
            }
            case EAnchorPosition.BOTTOM: {
                transform.position = new Vector3(transform.position.x, -topRightCorner.y + m_Padding, transform.position.z);
                break;
            }
        }
	}

}
