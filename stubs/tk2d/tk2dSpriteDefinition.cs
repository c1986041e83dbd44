// Stand-in for tk2dSpriteDefinition: one sprite of a collection, its name and bounds (center, size).
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, Vector3.zero };
	public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.zero };
}
