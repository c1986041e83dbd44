using UnityEngine;

/// <summary>
/// Keeps the world rotation captured in Awake, undoing any parent rotation each frame.
/// </summary>
public class FixedRotation : MonoBehaviour
{
	private Quaternion rotation;
	void Awake()
	{
		rotation = transform.rotation;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void LateUpdate()
	{
		transform.rotation = rotation;
	}
}
