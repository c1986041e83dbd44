/*
 * Each frame, places an arrow at the clamped position of wherever the supplied delegate puts the
 * spawn point, turns it to face that point and pulses its scale.
 */
using UnityEngine;

public class MonsterPathArrowController : MonoBehaviour
{
	public delegate Vector3 MonsterPathArrowDelegate(GameObject obj);
	public float minPosX;
	public float maxPosX;
	
	public float minPosY;
	public float maxPosY;
	
	public GameObject spawnPoint;
	public MonsterPathArrowDelegate GetNewPosition;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if (spawnPoint != null)
		{
			Vector3 position = GetNewPosition(spawnPoint);
			Vector3 clampedArrowPos = new Vector3(Mathf.Clamp(position.x, minPosX, maxPosX), Mathf.Clamp(position.y, minPosY, maxPosY));
			clampedArrowPos.z = transform.position.z; 
			transform.position = clampedArrowPos; 
			
			position.z = transform.position.z;
			// The angle is measured from the arrow's clamped position to the unclamped target, so
			// the arrow points past the bounds.
			position -= transform.position;
			float angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

			// jump up and down
			float xVal = 0.9f + Mathf.PingPong(Time.time * 0.5f, 0.1f);
			// PingPong over 0 to 0.1 keeps the scale between 0.9 and 1.0.
			transform.localScale = new Vector3( xVal, xVal, 1.0f);
		}
	}
}
