/*
 * Detects whether a touch or mouse press lands on a monster and broadcasts the result. While
 * enabled it listens to a ScreenInputDispatcher, taken from the scene's GameController when none
 * is assigned. Touch-began and mouse-down both lead to a single ray test, and the other input
 * events are ignored. The ray starts at the screen point converted into world space and runs along
 * the main camera's forward axis. The first hit that MonsterTags accepts is broadcast along with
 * its object; if none is accepted, one "no monster" event is sent.
 */
using UnityEngine;

public class MonsterTouchDetectorHandler : MonoBehaviour
{
    public ScreenInputDispatcher screenInputDispatcher;
	
    // Use this for initialization
    void Awake()
    {
		
    }

    void OnEnable()
    {
		// The lookup runs only while the field is null. Once found, the dispatcher is kept for
		// later enables and for OnDisable.
		if(screenInputDispatcher == null)
        {
			GameController controller = FindObjectOfType (typeof(GameController)) as GameController;
			screenInputDispatcher = controller.ScreenInputDispatcher;
		}
		
        // These handlers are removed again in OnDisable, so disabling and re-enabling does not
        // attach them twice and deliver each event twice.
        screenInputDispatcher.OnTouchBegan += OnTouchBegan;
        screenInputDispatcher.OnTouchStationary += OnTouchStationary;
        screenInputDispatcher.OnTouchMoved += OnTouchMoved;
        screenInputDispatcher.OnTouchCancelled += OnTouchCancelled;
        screenInputDispatcher.OnTouchEnded += OnTouchEnded;
        screenInputDispatcher.EventMouseDown += EventMouseDown;
        screenInputDispatcher.EventMouseMoved += EventMouseMoved;
        screenInputDispatcher.EventMouseUp += EventMouseUp;
    }

    void OnDisable()
    {
        screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
        screenInputDispatcher.OnTouchStationary -= OnTouchStationary;
        screenInputDispatcher.OnTouchMoved -= OnTouchMoved;
        screenInputDispatcher.OnTouchCancelled -= OnTouchCancelled;
        screenInputDispatcher.OnTouchEnded -= OnTouchEnded;
        screenInputDispatcher.EventMouseDown -= EventMouseDown;
        screenInputDispatcher.EventMouseMoved -= EventMouseMoved;
        screenInputDispatcher.EventMouseUp -= EventMouseUp;
    }

    private void OnTouchBegan(Touch touch)
    {
        CheckForMonstersOnTapLocation(touch.position);
    }

    private void OnTouchStationary(Touch touch)
    {

    }

    private void OnTouchMoved(Touch touch)
    {

    }

    private void OnTouchCancelled(Touch touch)
    {

    }

    private void OnTouchEnded(Touch touch)
    {

    }

    private void EventMouseDown(Vector3 location)
    {
        CheckForMonstersOnTapLocation(location);
    }

    private void EventMouseMoved(Vector3 location)
    {

    }

    private void EventMouseUp(Vector3 location)
    {

    }

    private void CheckForMonstersOnTapLocation(Vector3 location)
    {
        // The point's z is its distance in front of the camera. A touch position, widened from
        // Vector2, has z 0, so the ray starts on the camera's plane.
        Vector3 position = Camera.main.ScreenToWorldPoint(location);

        // RaycastAll does not sort its hits by distance. When several monsters lie on the ray,
        // which one is reported depends on the order the hits come back in.
        RaycastHit[] hits = Physics.RaycastAll(position, Camera.main.transform.TransformDirection(Vector3.forward), 10000.0f);

        foreach (RaycastHit hit in hits)
        {
            if (MonsterTags.IsAMonster(hit.collider.gameObject))
            {
                Messenger<GameObject>.Broadcast("EventMonsterTouchedDownTrue", hit.collider.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
				
                // Returning here means each press sends exactly one event, either this one or the
                // false event below.
                return;
            }
        }
        
        Messenger.Broadcast("EventMonsterTouchedDownFalse", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
