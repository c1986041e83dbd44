/*
 * Maps caveman and monster keys to sprite names: Awake copies the inspector-filled arrays into
 * dictionaries, and the Get methods look keys up in them, returning null for unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitsAssetData : MonoBehaviour 
{
	[System.Serializable]
	public class CavemanAssetData 
	{
		public string key;
		
		public string cavemanSprite;
		public string caveSprite;
	}
	
	[System.Serializable]
	public class MonsterAssetData
	{
		public string key;
		
		public string monsterSprite;
	}
	
	public CavemanAssetData[] cavemanAssetsData;
	public MonsterAssetData[] monsterAssetsData;
	
	private Dictionary<string, CavemanAssetData> cavemanAssetsDataDictionary;
	private Dictionary<string, MonsterAssetData> monsterAssetsDataDictionary;
	
	void Awake ()
	{
		// build the dictionaries
		
		cavemanAssetsDataDictionary = new Dictionary<string, CavemanAssetData>();
		monsterAssetsDataDictionary = new Dictionary<string, MonsterAssetData>();
		
		for(int i=0; i<cavemanAssetsData.Length; i++)
		{
			CavemanAssetData caveman = cavemanAssetsData[i];
			// Dictionary.Add throws on a repeated key, so each key may appear only once in each
			// array.
			cavemanAssetsDataDictionary.Add(caveman.key, caveman);
		}
		
		for(int i=0; i<monsterAssetsData.Length; i++)
		{
			MonsterAssetData monster = monsterAssetsData[i];
			monsterAssetsDataDictionary.Add(monster.key, monster);
		}
	}
	
	public CavemanAssetData GetCavemanAssetData(string key)
	{
		// Unknown keys give null, so callers that read a field of the result, such as
		// monsterSprite, need the key to exist.
		if(cavemanAssetsDataDictionary.ContainsKey(key))
		{
			return cavemanAssetsDataDictionary[key];
		}
		
		return null;
	}
	
	public MonsterAssetData GetMonsterAssetData(string key)
	{
		if(monsterAssetsDataDictionary.ContainsKey(key))
		{
			return monsterAssetsDataDictionary[key];
		}
		
		return null;
	}
}
