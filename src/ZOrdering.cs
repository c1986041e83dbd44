using UnityEngine;

// Depth from height, so that what stands lower on the screen is drawn in front: z = y * DepthPerUnit
// + zOffset + permanentZOffset. Set once at Start, and every frame while DynamicZOrder is on.
public class ZOrdering : MonoBehaviour
{
	public const float DepthPerUnit = 0.01f;

	public bool DynamicZOrder = true;
	public float zOffset;
	public float permanentZOffset;

	private void Start()
	{
		UpdateZ();
	}

	private void LateUpdate()
	{
		if (DynamicZOrder)
		{
			UpdateZ();
		}
	}

	private void UpdateZ()
	{
		Vector3 position = transform.position;
		position.z = position.y * DepthPerUnit + zOffset + permanentZOffset;
		transform.position = position;
	}
}
