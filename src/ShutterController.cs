/*
 * Spawns debrisCount copies of debrisPrefab around this object on a "Shutter" event or the debug
 * flag, and raises "Destroy" with expiration on each.
 */
using UnityEngine;

public class ShutterController : MonoBehaviour 
{
	public const string EVENT_SHUTTER = "Shutter";

	[Header("Configuration")]
	public GameObject debrisPrefab;
	public int debrisCount = 1;
	public float randomArea = 100f;
	public float expiration = 2f;
	public bool hasExpiration = true;

	[Header("Debug")]
	public bool shutter;

	#region Unity
	private Transform myTransform;
	private bool isShuttered;

	private void Update()
	{
		// Fires only once, since isShuttered is never cleared; the event path skips this check.
		if(shutter && !isShuttered)
		{
			OnShutter();
		}
	}

	private void Awake()
	{
		myTransform = transform;
	}

	private void OnEnable()
	{
		gameObject.AddEventListener(EVENT_SHUTTER, OnShutter);
	}

	private void OnDisable()
	{
		gameObject.RemoveEventListener(EVENT_SHUTTER, OnShutter);
	}
	#endregion

	private void OnShutter()
	{
		isShuttered = true;
		for (int i = 0; i < debrisCount; i++) 
		{
			GameObject particle = (GameObject)GameObject.Instantiate(debrisPrefab);
			// With randomArea 100, each copy lands within 100 units in x and y, with a z offset of
			// 0.
			particle.transform.position = (Vector3)(Random.insideUnitCircle * randomArea) + myTransform.position;
			particle.RaiseEvent("Destroy", expiration);
		}
	}
}
