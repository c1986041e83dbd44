/*
 * Builds a monster tip: the cave and caveman sprites come from the caveman keyed by the monster's
 * WeakAgainst value, and the monster sprite from the monster's own key, all looked up in the
 * shared asset collections; a null monster is ignored.
 */
using UnityEngine;

public class EncyclopediaMonsterTipController : MonoBehaviour
{
	public tk2dSprite cavemanSprite;
	public tk2dSprite caveSprite;
	public tk2dSprite monsterSprite;
	public NewMonsterTipAssetCollections assetCollections;
	
	// Use this for initialization
	void Awake ()
	{
	
	}

	public void SetTip(Monster monster)
	{
		if (monster == null) {
			return;
		}
		
		CavemanSpriteNameCollectionPair cavemanCollectionPair = assetCollections.GetCavemanCollectionPairWithKey (monster.WeakAgainst);

		caveSprite.SetSprite (cavemanCollectionPair.caveSpriteName);
		cavemanSprite.SetSprite (cavemanCollectionPair.cavemanSpriteName);
		
		MonsterSpriteNameCollectionPair monsterPair = assetCollections.GetMonsterCollectionPairWithKey (monster.Key);
		monsterSprite.SetSprite (monsterPair.spriteName);
	}
}
