using System.Collections.Generic;
using UnityEngine;

// The scene's pools, one per prefab (and networked or not), made on first request under one
// GameObject; they go with the scene.
public class CustomGameObjectPoolHandler : MonoBehaviour
{
	private static CustomGameObjectPoolHandler instance;

	private readonly List<CustomGameObjectPool> pools = new List<CustomGameObjectPool>();

	public static CustomGameObjectPoolHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (CustomGameObjectPoolHandler)FindObjectOfType(typeof(CustomGameObjectPoolHandler));
				if (instance == null)
				{
					instance = new GameObject("CustomGameObjectPoolHandler").AddComponent<CustomGameObjectPoolHandler>();
				}
			}
			return instance;
		}
	}

	// limit: the most idle instances the pool keeps (0: no limit).
	public CustomGameObjectPool GetPoolInstance(GameObject prefab, bool networked, int limit)
	{
		pools.RemoveAll(p => p == null);
		CustomGameObjectPool pool = pools.Find(p => p.prefab == prefab && p.networked == networked);
		if (pool == null)
		{
			GameObject holder = new GameObject("Pool " + prefab.name);
			holder.transform.parent = transform;
			pool = holder.AddComponent<CustomGameObjectPool>();
			pool.prefab = prefab;
			pool.networked = networked;
			pool.limit = limit;
			pools.Add(pool);
		}
		return pool;
	}
}
