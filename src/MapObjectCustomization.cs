/*
 * Abstract base for map-object customizers. Subclasses implement Customize for a single object or
 * a list and read the shared gameConfig and stage. The base also offers Resources caches, kept per
 * instance, for burning animations and prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MapObjectCustomization
{
	/// <summary>
	/// Both must be set before Customize is called, since subclasses read them directly.
	/// </summary>
	public CavemanConfigXML gameConfig = null;
	public Stage stage = null;
	
	private Dictionary<string, BurnAnimationController> burningAnimationCache = new Dictionary<string, BurnAnimationController>();
	private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public abstract void Customize(MapObjectCategory category, List<GameObject> mapObjects);

	public abstract void Customize(MapObjectCategory category, GameObject mapObject);

	protected BurnAnimationController GetBurningAnimation(string animationName)
	{
		BurnAnimationController burningAnimation = null;

		if(!burningAnimationCache.ContainsKey(animationName))
		{
			burningAnimation = Resources.Load<BurnAnimationController>(animationName);

			if(burningAnimation != null)
			{
				burningAnimationCache.Add(animationName, burningAnimation);
			}
		}
		else
		{
			burningAnimation = burningAnimationCache[animationName];
		}

		return burningAnimation;
	}

	protected GameObject GetPrefab(string prefabName)
	{
		GameObject prefab = null;

		// Only successful loads are cached, so an unknown name returns null and goes to Resources
		// again on the next call.
		if(!prefabs.ContainsKey(prefabName))
		{
			prefab = Resources.Load<GameObject>(prefabName);

			if(prefab != null)
			{
				prefabs.Add(prefabName, prefab);
			}
		}
		else
		{
			prefab = prefabs[prefabName];
		}

		return prefab;
	}
}
