/*
 * Moves an arrow toward the clamped projection of a followed object and rotates it to face that
 * object. The arrow destroys itself once the object is null or inactive.
 */
using UnityEngine;

public class OutOfScreenArrowController : MonoBehaviour
{
	public delegate Vector3 OutOfScreenArrowDelegate(GameObject obj);
	public float minPosX;
	public float maxPosX;

	public float minPosY;
	public float maxPosY;

	public GameObject objectToFollow;
	public OutOfScreenArrowDelegate GetNewPosition;
	
	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (objectToFollow != null)
		{
			if (objectToFollow.activeSelf)
			{
				Vector3 position = GetNewPosition(objectToFollow);
				Vector3 clampedArrowPos = new Vector3(Mathf.Clamp(position.x, minPosX, maxPosX), Mathf.Clamp(position.y, minPosY, maxPosY));
				clampedArrowPos.z = transform.position.z; // same as arrow
				// MoveTowards limits travel to one world unit per frame, so the arrow slides
				// rather than jumps when the target moves.
				transform.position = Vector3.MoveTowards(transform.position, clampedArrowPos, 1.0f);
				
				position.z = transform.position.z;
				// The angle is taken from the arrow's new position to the unclamped target.
				position -= transform.position;
				float angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
				transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			}
			else
			{
				if (this.gameObject != null)
				{
					Destroy(this.gameObject);
				}
			}
		}
		else
		{
			if (this.gameObject != null)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
