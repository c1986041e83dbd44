// Stand-in for tk2dSpriteDefinition: one sprite of a collection, its name, bounds (center, size) and collider.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, Vector3.zero };
	public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.zero };

	public enum ColliderType
	{
		Unset,
		None,
		Box,
		Mesh,
	}

	/// <summary>
	/// A Box sprite gives its object a BoxCollider: colliderVertices holds its center and half size.
	/// </summary>
	public ColliderType colliderType = ColliderType.Unset;
	public Vector3[] colliderVertices = new Vector3[0];
}
