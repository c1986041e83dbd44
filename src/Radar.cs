/*
 * Detects tagged objects inside a trigger sphere of adjustable radius and reports them through
 * Action fields. One fixed update after Start, it sends NotifyRadarActivated to its own GameObject
 * and runs SearchForEnemies to report objects already in range. After that, Unity's trigger
 * callbacks forward enter, stay and exit events for colliders whose tag matches any entry in
 * detectTags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Radar : MonoBehaviour
{
	private SphereCollider sphereCollider;

	public string[] detectTags;

	public Action<List<GameObject>> OnFoundObjectsWithinRadius;

	public Action<GameObject> OnObjectEnter;

	public Action<GameObject> OnObjectStay;

	public Action<GameObject> OnObjectExit;

	[SerializeField]
	private float radius = 15f;

	public float Radius
	{
		get
		{
			return this.radius;
		}
		set
		{
			this.radius = value;
			// Writes straight to the cached collider, so this setter needs Awake to have run
			// first; the serialized value is applied in Start.
			this.sphereCollider.radius = this.radius;
		}
	}

	private void Awake()
	{
		this.sphereCollider = base.GetComponent<SphereCollider>();
	}

	private void OnEnable()
	{
		this.sphereCollider.enabled = true;
	}

	private void OnDisable()
	{
		this.sphereCollider.enabled = false;
	}

	private void Start()
	{
		this.sphereCollider.radius = this.radius;
		// Marked as a trigger so the OnTrigger callbacks fire without a physical collision.
		this.sphereCollider.isTrigger = true;
		base.StartCoroutine(this.coNotifyRadarActivated());
	}

	private IEnumerator coNotifyRadarActivated()
	{
		yield return new WaitForFixedUpdate();
		// With DontRequireReceiver, the message reaches every component on this object and raises
		// no error when none handles it.
		base.gameObject.SendMessage("NotifyRadarActivated", SendMessageOptions.DontRequireReceiver);
		this.SearchForEnemies();
		yield break;
	}

	public void SearchForEnemies()
	{
		if (this.detectTags.Length == 0)
		{
			return;
		}
		List<GameObject> found = new List<GameObject>();
		// OverlapSphere takes a world-space radius with no transform scale, and the bounds check
		// below keeps only colliders whose axis-aligned boxes overlap the sphere collider's box.
		Collider[] nearbyColliders = Physics.OverlapSphere(this.sphereCollider.bounds.center, this.Radius);
		foreach (Collider collider in nearbyColliders)
		{
			if (this.sphereCollider.bounds.Intersects(collider.bounds))
			{
				for (int j = 0; j < this.detectTags.Length; j++)
				{
					string tag = this.detectTags[j];
					if (collider.CompareTag(tag))
					{
						found.Add(collider.gameObject);
						// Stops at the first matching tag, so each collider is listed at most
						// once.
						break;
					}
				}
			}
		}
		if (found.Count > 0)
		{
			// Only one path fires: the batch callback when it is set, otherwise OnObjectEnter for
			// each object.
			if (this.OnFoundObjectsWithinRadius != null)
			{
				this.OnFoundObjectsWithinRadius(found);
			}
			else
			{
				foreach (GameObject obj in found)
				{
					if (this.OnObjectEnter != null)
					{
						this.OnObjectEnter(obj);
					}
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (this.detectTags.Length == 0)
		{
			return;
		}
		// There is no break here, so a tag listed twice in detectTags raises OnObjectEnter twice
		// for the same collider.
		for (int i = 0; i < this.detectTags.Length; i++)
		{
			string tag = this.detectTags[i];
			if (other.CompareTag(tag) && this.OnObjectEnter != null)
			{
				this.OnObjectEnter(other.gameObject);
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (this.detectTags.Length == 0)
		{
			return;
		}
		for (int i = 0; i < this.detectTags.Length; i++)
		{
			string tag = this.detectTags[i];
			// Unity calls this on every physics step for each overlapping collider, so
			// OnObjectStay fires repeatedly.
			if (other.CompareTag(tag) && this.OnObjectStay != null)
			{
				this.OnObjectStay(other.gameObject);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (this.detectTags.Length == 0)
		{
			return;
		}
		for (int i = 0; i < this.detectTags.Length; i++)
		{
			string tag = this.detectTags[i];
			if (other.CompareTag(tag) && this.OnObjectExit != null)
			{
				this.OnObjectExit(other.gameObject);
			}
		}
	}
}
