/*
 * Broadcasts once when the renderer becomes visible; once invisible, it rebroadcasts every half
 * second until visibility cancels the repeating call.
 */
using UnityEngine;

public class CameraVisibilityStatus : MonoBehaviour
{
	private void OnBecameVisible()
	{
		CancelInvoke();
		Messenger<GameObject>.Broadcast("EventOnBecameVisible", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void OnBecameInvisible()
	{
		InvokeRepeating( "NotifyInvisibility", 0.0f, 0.5f );
	}

	private void NotifyInvisibility()
	{
		Messenger<GameObject>.Broadcast("EventOnBecameInvisible", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
