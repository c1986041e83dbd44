/*
 * Keeps an indicator inside a screen rectangle while it tracks a target. Each frame a
 * caller-supplied delegate maps the target to a position, which is clamped to the min/max bounds.
 * The arrow is then rotated toward the unclamped position, and the scale can optionally pulse.
 */
using UnityEngine;

public class OutOfScreenIndicator : MonoBehaviour {

	public delegate Vector3 OutOfScreenIndicatorDelegate(GameObject obj);

	public float minPosX, maxPosX, minPosY, maxPosY;
	public GameObject objectToLookAt;
	public GameObject indicatorArrow;
	public tk2dSprite icon;
	/// <summary>
	/// Must be assigned before any frame in which objectToLookAt is non-null, because Update calls
	/// it whenever a target is set.
	/// </summary>
	public OutOfScreenIndicatorDelegate GetNewPosition;

	public bool shouldBounce = true;
	public float bounceSpeed = 0.2f;
	
	void Start ()
	{
	}


	void OnEnable ()
	{
	}
	
	void OnDisable ()
	{
		// Because Bounce lerps from the current scale, a re-enabled indicator grows back from
		// zero.
		gameObject.transform.localScale = Vector3.zero;
	}
	
	void Update ()
	{
		if (shouldBounce) Bounce ();
		if (objectToLookAt != null) {
			Vector3 newPos = GetNewPosition (objectToLookAt);
			// The two-argument Vector3 has z of 0, which the next line replaces with the current
			// z.
			Vector3 position = new Vector3 (Mathf.Clamp (newPos.x, minPosX, maxPosX), Mathf.Clamp (newPos.y, minPosY, maxPosY));
			position.z = transform.position.z;
			transform.position = position;
			if (indicatorArrow != null) {
					// The arrow aims at the unclamped point, so it still points at a target that
					// lies beyond the clamped edge.
					newPos.z = transform.position.z;
					RotateArrow (newPos);
			}
		}
	}

	void Bounce ()
	{
		// PingPong over a length of 0.1 keeps the scale between 0.9 and 1.0. Lerp then moves a
		// bounceSpeed fraction of the way each frame, which is 20% at the default of 0.2.
		float scale = 0.9f + Mathf.PingPong(Time.time * bounceSpeed, 0.1f);  
		Vector3 scaleTo = Vector3.Lerp(transform.localScale, new Vector3(scale, scale, transform.localScale.z), bounceSpeed);
		scaleTo.z = 1f;
		transform.localScale = scaleTo; 
	}

	void RotateArrow(Vector3 targetPos)
	{
		targetPos -= transform.position;		
		// Atan2 of the offset gives the angle about the z axis; a target straight above yields 90
		// degrees.
		float angle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg ;
		indicatorArrow.transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
   }
}
