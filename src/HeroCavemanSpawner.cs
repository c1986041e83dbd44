using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class HeroCavemanSpawner : MonoBehaviour {
	/// <summary>
	/// The hero list.
	/// </summary>
	public HeroPrefabName[] heroList;
	/// <summary>
	/// Used to keep track of hero's ID
	/// </summary>
	private int heroID;
	/// <summary>
	/// Referene of spawned hero's GameObject
	/// </summary>
	private Dictionary<int, GameObject> spawnedHeroes = new Dictionary<int, GameObject>();

	/// <summary>
	/// Spawns the hero.
	/// </summary>
	/// <returns>The hero.</returns>
	/// <param name="data">Data.</param>
	/// <param name="position">Position.</param>
	public GameObject SpawnHero (MainCaveman data, Vector3 position)
	{
		// Stays empty when no entry matches the hero key, and only the first match is used when
		// several share a key.
		string heroPrefabName = string.Empty;
		IEnumerable<HeroPrefabName> matchingPrefabNames = heroList.Where(hp => hp.key.Equals(data.HeroKey));
		if (matchingPrefabNames.Count() > 0) {
			heroPrefabName = matchingPrefabNames.First().prefabName;
		}
		
		var prefab = Resources.Load(heroPrefabName) as GameObject;
		GameObject hero = null;

		// Offline play instantiates locally; otherwise Network.Instantiate with group 0 spawns the
		// hero on every connected peer.
		if (Network.peerType == NetworkPeerType.Disconnected) {
			hero = Instantiate (prefab, position, Quaternion.identity) as GameObject;
		} else {
			hero = Network.Instantiate (prefab, position, Quaternion.identity, 0) as GameObject;
		}

		hero.GetComponent<HeroStateController> ().UpdateHeroData (data);
		hero.GetComponent<HeroStateController> ().HeroID = heroID;
		// IDs start at 0 and rise by one per spawn from this spawner, so Add never meets a
		// duplicate key here.
		spawnedHeroes.Add (heroID, hero);
		heroID++;
		return hero;
	}

	/// <summary>
	/// Gets the hero with ID.
	/// </summary>
	/// <returns>The hero with ID.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject GetHeroWithID(int id)
	{
		// Returns null for an ID this spawner never issued.
		if (spawnedHeroes.ContainsKey (id)) {
			return spawnedHeroes [id];
		}

		return null;
	}
}	
