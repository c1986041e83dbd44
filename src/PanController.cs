/*
 * Moves this object by pan gestures. Gesture deltas build up a target local position that Update
 * eases toward each frame, and a fast release adds a short slide. Pan start and end broadcast game
 * pause/resume and panning events. Panning follows the camera pan controller's setting, which also
 * toggles boxCollider.
 */
using System.Collections;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class PanController : MonoBehaviour {
	private CameraPanController cameraPanController;
	private bool isPanning;
	public TouchScript.Gestures.Simple.SimplePanGesture panGesture;
	public BoxCollider boxCollider;

	public bool IsPanning{
		get{
			return this.isPanning;
		}
	}

	public float speed = 10.0f;
	public float multiplier = -1f;
	public float slideMultiplier = 4f;
	private bool enablePan = false;
	private Vector3 localPositionToGo;
	private Vector3 lastLocalPosition;
	private Vector3 startPos, endPos;
	private float startTime, endTime;

	// Set this to true/false when camera panning is enabled/locked.
	bool EnablePan
	{
		get { return enablePan; }
		set
		{
			enablePan = value;
			// The collider's enabled state follows the flag, if a collider is assigned.
			if (boxCollider != null)
				boxCollider.enabled = value;
		}
	}

	private void Awake()
	{
		SetDefaults();

		cameraPanController = FindObjectOfType(typeof(CameraPanController)) as CameraPanController;
		// Without a camera pan controller, panning starts disabled; otherwise it copies PanEnabled
		// and later follows OnPanValueChanged.
		EnablePan = cameraPanController == null ? false : cameraPanController.PanEnabled;
	}

	// Subscribe to events
	private void OnEnable()
	{
		panGesture.PanStarted += HandlePanStarted;
		panGesture.Panned += HandlePanned;
		panGesture.PanCompleted += HandlePanCompleted;

		if (cameraPanController != null)
			cameraPanController.OnPanValueChanged += OnPanValueChanged;
	}

	// Unsubscribe from events
	private void OnDisable()
	{
		// unsubscribe from gesture events
		panGesture.PanStarted -= HandlePanStarted;
		panGesture.Panned -= HandlePanned;
		panGesture.PanCompleted -= HandlePanCompleted;

		if (cameraPanController != null)
			cameraPanController.OnPanValueChanged -= OnPanValueChanged;
	}

	private void Update()
	{
		float speedPerDeltaTime = speed * Time.deltaTime;

		// An axis moved by other code since the last frame adopts its new position as the target,
		// so the easing does not pull it back.
		if (!Mathf.Approximately(transform.localPosition.x, lastLocalPosition.x))
			localPositionToGo.x = transform.localPosition.x;

		if (!Mathf.Approximately(transform.localPosition.y, lastLocalPosition.y))
			localPositionToGo.y = transform.localPosition.y;

		if (!Mathf.Approximately(transform.localPosition.z, lastLocalPosition.z))
			localPositionToGo.z = transform.localPosition.z;

		// The Lerp fraction is speed times deltaTime: with speed 10 at 0.016 s per frame, the
		// object covers 16% of the remaining gap; a fraction of 1 or more snaps to the target.
		transform.localPosition = lastLocalPosition = Vector3.Lerp(transform.localPosition, localPositionToGo, speedPerDeltaTime);
	}

	void HandlePanStarted(object sender,System.EventArgs e){
		SimplePanGesture gesture = (SimplePanGesture)sender;
		this.isPanning = true;

		Messenger.Broadcast("EventGamePaused",MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("EventPanningStarted",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void HandlePanned(object sender,System.EventArgs e){
		SimplePanGesture gesture = (SimplePanGesture)sender;
		// With the default multiplier of -1, the target moves opposite to the finger's delta.
		localPositionToGo += gesture.LocalDeltaPosition * multiplier;
		// The slide's start point and time are reset on every pan update, so Slide measures only
		// the motion after the last one.
		startPos = transform.position;
		startTime = Time.realtimeSinceStartup;
	}

	void HandlePanCompleted(object sender,System.EventArgs e){
		SimplePanGesture gesture = (SimplePanGesture)sender;

		endPos = transform.position;
		endTime = Time.realtimeSinceStartup;

		StartCoroutine(Slide());
		this.isPanning = false;

		Messenger.Broadcast("EventGameResumed",MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("EventPanningEnded",MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnPanValueChanged(bool panEnabled)
	{
		EnablePan = panEnabled;
	}

	IEnumerator Slide()
	{
		Vector3 difference = startPos - endPos;
		float time = endTime - startTime;
		float slideTimes = slideMultiplier;

		// Slides only if the release came under 0.1 s after the last pan update and the object
		// moved more than 5 units. E.g. start x 0 and end x 8 give a difference of -8; times -1,
		// that adds +8 to the target on each of 4 passes with the default slideMultiplier, +32 in
		// all.
		if (time < 0.1 && Vector3.Distance(startPos, endPos) > 5f)
			while (slideTimes > 0f)
			{
				yield return new WaitForSeconds(0f);
				localPositionToGo += difference * multiplier;
				slideTimes--;
			}
	}

	void SetDefaults()
	{
		localPositionToGo = lastLocalPosition = transform.localPosition;
	}
}
