/*
 * Fills the caveman tip panel: SetTips looks up the warrior's cave and caveman sprites by its key,
 * then picks one entry of its StrongAgainst list at random and, if the config knows that monster,
 * shows its sprite.
 */
using UnityEngine;

public class EncyclopediaCavemanTipsController : MonoBehaviour {

	public tk2dSprite cavemanSprite;
	public tk2dSprite caveSprite;
	public tk2dSprite monsterSprite;

	public NewMonsterTipAssetCollections assetCollections;

	// Use this for initialization
	void Awake () {
	
	}

	public void SetTips(Warrior warrior) {
		if (warrior == null)
			return;
		
		CavemanSpriteNameCollectionPair cavemanCollectionPair = assetCollections.GetCavemanCollectionPairWithKey(warrior.WarriorKey);
		caveSprite.SetSprite(cavemanCollectionPair.caveSpriteName);
		cavemanSprite.SetSprite(cavemanCollectionPair.cavemanSpriteName);

		CavemanConfigXML config = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml;
		
		// The integer Random.Range excludes its upper bound, so with three keys the index is 0, 1
		// or 2.
		int index = Random.Range(0, warrior.StrongAgainst.Length);
		string strongAgainstKey = warrior.StrongAgainst[index];
		Monster monster = config.GetMonsterWithKey(strongAgainstKey);
		if (monster != null) {
			MonsterSpriteNameCollectionPair monsterPair = assetCollections.GetMonsterCollectionPairWithKey(monster.Key);
			monsterSprite.SetSprite(monsterPair.spriteName);
		}
	}
}
