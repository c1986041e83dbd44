using System;
using UnityEngine;

// A Trigger on a SphereCollider.
[RequireComponent(typeof(SphereCollider))]
public class SphereTrigger : Trigger
{
	protected override Type ColliderType
	{
		get { return typeof(SphereCollider); }
	}
}
