using System;
using System.Collections.Generic;
using TagFrenzy;
using UnityEngine;

// Reports the objects that enter, stay in and leave its object's trigger collider, when their tag
// or one of their TagFrenzy tags is in detectTags (an empty list detects everything): through the
// OnObjectEnter/OnObjectStay/OnObjectExit actions and as the events EventOnObjectEnter,
// EventOnObjectStay and EventOnObjectExit raised on its object (MessagingExtension). Stay is
// reported only with checkTriggerStay. Contacts holds the detected colliders inside now, also while
// the trigger is disabled, which only silences the reports. With requireRigidbody the object gets
// a kinematic Rigidbody at Start, so that it meets colliders that have none.
public class Trigger : MonoBehaviour
{
	public const string EventOnObjectEnter = "EventOnObjectEnter";
	public const string EventOnObjectStay = "EventOnObjectStay";
	public const string EventOnObjectExit = "EventOnObjectExit";

	public List<string> detectTags = new List<string>();
	public bool requireRigidbody = true;
	public bool checkTriggerStay;

	public Action<GameObject> OnObjectEnter;
	public Action<GameObject> OnObjectStay;
	public Action<GameObject> OnObjectExit;

	private readonly List<Collider> contacts = new List<Collider>();

	public List<Collider> Contacts
	{
		get
		{
			contacts.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);
			return contacts;
		}
	}

	public void AddDetectTags(IEnumerable<string> tags)
	{
		foreach (string tag in tags)
		{
			if (!detectTags.Contains(tag))
			{
				detectTags.Add(tag);
			}
		}
	}

	// The kind of collider this trigger watches.
	protected virtual Type ColliderType
	{
		get { return typeof(Collider); }
	}

	protected void Awake()
	{
		Collider ownCollider = GetComponent(ColliderType) as Collider;
		if (ownCollider != null)
		{
			ownCollider.isTrigger = true;
		}
	}

	protected void Start()
	{
		if (requireRigidbody && GetComponent<Rigidbody>() == null)
		{
			Rigidbody body = gameObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
		}
	}

	protected bool Detects(GameObject other)
	{
		if (detectTags.Count == 0 || detectTags.Contains(other.tag))
		{
			return true;
		}
		foreach (string tag in other.tags())
		{
			if (detectTags.Contains(tag))
			{
				return true;
			}
		}
		return false;
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (!Detects(other.gameObject))
		{
			return;
		}
		if (!contacts.Contains(other))
		{
			contacts.Add(other);
		}
		if (enabled)
		{
			if (OnObjectEnter != null)
			{
				OnObjectEnter(other.gameObject);
			}
			gameObject.RaiseEvent(EventOnObjectEnter, other.gameObject);
		}
	}

	protected void OnTriggerStay(Collider other)
	{
		if (!enabled || !checkTriggerStay || !Detects(other.gameObject))
		{
			return;
		}
		if (OnObjectStay != null)
		{
			OnObjectStay(other.gameObject);
		}
		gameObject.RaiseEvent(EventOnObjectStay, other.gameObject);
	}

	protected void OnTriggerExit(Collider other)
	{
		if (!contacts.Remove(other))
		{
			return;
		}
		if (enabled)
		{
			if (OnObjectExit != null)
			{
				OnObjectExit(other.gameObject);
			}
			gameObject.RaiseEvent(EventOnObjectExit, other.gameObject);
		}
	}
}
