/*
 * Adds a BubblingEffect to each tar map object, giving it a bubble prefab and a set of local
 * positions and scales chosen from the object's name. Both Customize overloads ignore every
 * category except Tar and pass through to CustomizeTar, and the list overload customizes each
 * object in turn. The TarBubble prefab is loaded from Resources once and kept in a cache held by
 * this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TagFrenzy;

public class BubblingCustomization : MapObjectCustomization
{
	/// <summary>
	/// Cache of prefabs already loaded, by resource name. Only successful loads are stored, so a
	/// missing resource is looked up again on each call and yields null.
	/// </summary>
	private Dictionary<string, GameObject> bubblePrefabs = new Dictionary<string, GameObject>();
	
	public BubblingCustomization ()
	{
	}
	
	public override void Customize (MapObjectCategory category, List<GameObject> mapObjects)
	{
		if (category != MapObjectCategory.Tar) {
			return;
		}
		
		CustomizeTar (mapObjects);
	}
	
	public override void Customize (MapObjectCategory category, GameObject mapObject)
	{
		if (category != MapObjectCategory.Tar) {
			return;
		}
		
		CustomizeTar (mapObject);
	}
	
	private GameObject GetBubblePrefab (String name)
	{
		GameObject bubblePrefab = null;
		
		if (!bubblePrefabs.ContainsKey (name)) {
			bubblePrefab = Resources.Load (name) as GameObject;
			
			if (bubblePrefab != null) {
				bubblePrefabs.Add (name, bubblePrefab);
			}
		} else {
			bubblePrefab = bubblePrefabs [name];
		}
		
		return bubblePrefab;
	}
	
	private void CustomizeTar (List<GameObject> tars)
	{
		foreach (GameObject tar in tars) {
			CustomizeTar (tar);
		}
	}
	
	private void CustomizeTar (GameObject tar)
	{
		// Keys are offsets with z -0.01 and values are scales. The name checks are independent, so
		// a name containing both curve and large gets all twelve entries. A name with none of the
		// four words gets an empty dictionary but still receives the component.
		Dictionary<Vector3, float> bubbleScales = new Dictionary<Vector3, float>();
		float z = -0.01f;
		
		if (tar.name.Contains("straight")) {
			bubbleScales.Add(new Vector3(8, 38, z), .75f);
			bubbleScales.Add(new Vector3(4, -40, z), .65f);
			bubbleScales.Add(new Vector3(-9, -6, z), .8f);
		} 
		
		if (tar.name.Contains("curve")) {
			bubbleScales.Add(new Vector3(-35, -1, z), .9f);
			bubbleScales.Add(new Vector3(-4, 3, z), .75f);
			bubbleScales.Add(new Vector3(-15, 38, z), .45f);
		} 
		
		if (tar.name.Contains("large")) {
			bubbleScales.Add(new Vector3(40, -40, z), 1.5f);
			bubbleScales.Add(new Vector3(-44, 66, z), .4f);
			bubbleScales.Add(new Vector3(76, 48, z), .85f);
			bubbleScales.Add(new Vector3(-64, -8, z), .85f);
			bubbleScales.Add(new Vector3(-34, 55, z), 1f);
			bubbleScales.Add(new Vector3(22, -52, z), .8f);
			bubbleScales.Add(new Vector3(31, 13, z), 1f);
			bubbleScales.Add(new Vector3(-51, -19, z), 1f);
			bubbleScales.Add(new Vector3(-66, 4, z), .9f);
		} 
		
		if (tar.name.Contains("small")) {
			bubbleScales.Add(new Vector3(6, -32, z), .5f);
			bubbleScales.Add(new Vector3(-10, 18, z), .6f);
			bubbleScales.Add(new Vector3(-23, 7, z), 1f);
			bubbleScales.Add(new Vector3(20,-5, z), .65f);
		}
		
		BubblingEffect bubbling = tar.AddComponent<BubblingEffect> ();
		bubbling.BubblePrefab = GetBubblePrefab ("TarBubble");
		bubbling.BubbleLocationsAndScales = bubbleScales;
	}
}
