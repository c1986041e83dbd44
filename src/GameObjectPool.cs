/*
 * Reuses GameObjects cloned from one prefab: GetInstance hands out a deactivated spare or
 * instantiates a new tracked clone, and ReturnInstance parks a tracked clone back in the spare
 * list. Both lists are created lazily on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool {
	List<GameObject> allInstances;
	List<GameObject> availableInstances;
	GameObject prefab;

	List<GameObject> AllInstances {
		get {
			if (allInstances == null) {
				allInstances = new List<GameObject>();
			}
			return allInstances;
		}
	}

	List<GameObject> AvailableInstances {
		get {
			if (availableInstances == null) {
				availableInstances = new List<GameObject>();
			}
			return availableInstances;
		}
	}

	/// <summary>
	/// Changing the prefab empties both lists but does not destroy the old clones.
	/// </summary>
	public GameObject Prefab {
		get {
			return prefab;
		}
		set {
			prefab = value;
			AllInstances.Clear();
			AvailableInstances.Clear();
		}
	}

	public GameObject GetInstance() {
		if (prefab == null) {
			Debug.LogError("Prefab is null. Set it first");
			return null;
		}

		GameObject instance = null;
		// Spares are taken from the front of the list and reactivated; a new clone is added to
		// AllInstances so that ReturnInstance will accept it later.
		if (AvailableInstances.Count > 0) {
			instance = AvailableInstances[0];
			AvailableInstances.RemoveAt(0);
			instance.SetActive(true);
        }
		else {
			instance = GameObject.Instantiate(prefab) as GameObject;
			AllInstances.Add(instance);
		}

		return instance;
	}

	public void ReturnInstance(GameObject instance) {
		if ( !AllInstances.Contains(instance) || instance == null) {
			Debug.LogError("This instance doesn't belong here.");
			return;
        }
		// The returned clone is hidden and moved to the origin, so callers must position it again
		// after the next GetInstance.
		instance.SetActive (false);

		instance.transform.position = Vector3.zero;
		AvailableInstances.Add(instance);
	}

	/// <summary>
	/// Only spares are destroyed; clones still handed out are forgotten by the pool but stay alive
	/// in the scene.
	/// </summary>
	public void ClearPool() {
		foreach(GameObject instance in AvailableInstances) {
			if (instance != null) {
				GameObject.Destroy(instance);
			}
		}

		AvailableInstances.Clear();
		AllInstances.Clear();
	}
}
