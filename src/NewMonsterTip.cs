using UnityEngine;

/// <summary>
/// Shows which caveman and cave the monster is weak against, with a text explaining why.
/// </summary>
public class NewMonsterTip : MonoBehaviour 
{
	public tk2dSprite caveSprite; // this is the cave that the new monster is weak against
	public tk2dSprite cavemanSprite; // this is the caveman that the monster is weak against
	public tk2dSprite monsterSprite; // this is the sprite of the monster
	public UnitsAssetData unitsAssetData; // this holds asset data for all the units
	public tk2dTextMesh descriptionTextMesh; // this is a description of why the monster is weak against the given caveman
	
	void Start () 
	{
		
	}
	
	public void UpdateData (NewMonsterData data)
	{
		// Both keys must be present in unitsAssetData; a missing key returns null and SetSprite
		// access throws.
		SetCavemanWithKey(data.weakAgainst);
		SetMonsterWithKey(data.key);
		
		descriptionTextMesh.text = data.weakAgainstDescription;
	}
	
	void SetCavemanWithKey (string key)
	{
		UnitsAssetData.CavemanAssetData cavemanAssetData = unitsAssetData.GetCavemanAssetData(key);
		
		cavemanSprite.SetSprite(cavemanAssetData.cavemanSprite);
		caveSprite.SetSprite(cavemanAssetData.caveSprite);
	}
	
	void SetMonsterWithKey (string key)
	{
		UnitsAssetData.MonsterAssetData monsterAssetData = unitsAssetData.GetMonsterAssetData(key);
		
		monsterSprite.SetSprite(monsterAssetData.monsterSprite);
	}
}
