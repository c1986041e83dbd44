using System;
using UnityEngine;

// A Trigger on a BoxCollider.
[RequireComponent(typeof(BoxCollider))]
public class BoxTrigger : Trigger
{
	protected override Type ColliderType
	{
		get { return typeof(BoxCollider); }
	}
}
