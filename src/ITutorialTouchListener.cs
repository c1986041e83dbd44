/*
 * Handles a mouse-up screen point or an ended touch for a tutorial.
 */
using UnityEngine;

public interface ITutorialTouchListener {
    void HandleMouseUpEvent(Vector3 screenPoint);
    void HandleTouchEndedEvent(Touch touch);
}
