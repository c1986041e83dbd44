/*
 * Keeps inspector-edited lists pairing string keys with sprite names for cavemen, each with a
 * combat type, and for monsters, and finds entries by key.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CavemanSpriteNameCollectionPair
{
	public string key;
	
	public string cavemanSpriteName;
	public string caveSpriteName;
	
	public CombatType combatType;
}

[System.Serializable]
public class MonsterSpriteNameCollectionPair
{
	public string key;
	
	public string monsterName;
	public string spriteName;
}

public class NewMonsterTipAssetCollections : MonoBehaviour 
{
	public List<CavemanSpriteNameCollectionPair> cavemenCollectionPairs;
	public List<MonsterSpriteNameCollectionPair> monstersCollectionPairs;
	
	void Start () 
	{
	}

	void Update () 
	{
	
	}
	
	public CavemanSpriteNameCollectionPair GetCavemanCollectionPairWithKey (string key)
	{		
		// Linear search: returns the first entry whose key matches, so with duplicate keys the
		// earliest wins; returns null if none matches.
		CavemanSpriteNameCollectionPair result = cavemenCollectionPairs.Find(item => item.key.Equals(key));
		
		return result;
	}
	
	public MonsterSpriteNameCollectionPair GetMonsterCollectionPairWithKey (string key)
	{		
		// Same lookup rules as the caveman version: first match, or null.
		MonsterSpriteNameCollectionPair result = monstersCollectionPairs.Find(item => item.key.Equals(key));
		
		return result;
	}
}
