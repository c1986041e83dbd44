using System.Collections.Generic;
using UnityEngine;

// Reuses the instances of one prefab. A returned instance is switched off and kept under the pool
// until CreateInstance hands it out again; beyond limit idle instances (0: no limit) returned ones
// are destroyed. A networked pool makes its instances with Network.Instantiate and destroys them
// on every peer when they come back, so it keeps none.
public class CustomGameObjectPool : MonoBehaviour
{
	public GameObject prefab;
	public bool networked;
	public int limit;
	public int fillCount;

	private readonly List<GameObject> idle = new List<GameObject>();

	// Makes idle instances until fillCount are waiting.
	public void Fill()
	{
		if (networked)
		{
			return;
		}
		while (idle.Count < fillCount)
		{
			GameObject instance = Make(transform.position);
			instance.SetActive(false);
			instance.transform.parent = transform;
			idle.Add(instance);
		}
	}

	public GameObject CreateInstance(Vector3 position)
	{
		while (idle.Count > 0)
		{
			GameObject instance = idle[idle.Count - 1];
			idle.RemoveAt(idle.Count - 1);
			if (instance != null)
			{
				instance.transform.parent = null;
				instance.transform.position = position;
				instance.SetActive(true);
				return instance;
			}
		}
		return Make(position);
	}

	public void ReturnInstance(GameObject instance)
	{
		if (instance == null || idle.Contains(instance))
		{
			return;
		}
		if (networked)
		{
			Network.Destroy(instance);
			return;
		}
		if (limit > 0 && idle.Count >= limit)
		{
			Destroy(instance);
			return;
		}
		instance.SetActive(false);
		instance.transform.parent = transform;
		idle.Add(instance);
	}

	private GameObject Make(Vector3 position)
	{
		if (networked)
		{
			GameObject networkInstance = Network.Instantiate(prefab, position, prefab.transform.rotation, 0) as GameObject;
			if (networkInstance != null)
			{
				return networkInstance;
			}
		}
		return (GameObject)Instantiate(prefab, position, prefab.transform.rotation);
	}
}
