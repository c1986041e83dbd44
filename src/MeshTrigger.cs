using System;
using UnityEngine;

// A Trigger on a MeshCollider.
[RequireComponent(typeof(MeshCollider))]
public class MeshTrigger : Trigger
{
	protected override Type ColliderType
	{
		get { return typeof(MeshCollider); }
	}
}
