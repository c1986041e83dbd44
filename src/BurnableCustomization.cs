/*
 * Makes trees, the hero and ground or flying monsters burnable. For each object it reuses or adds
 * a Burnable component and a BoxTrigger, then fills them from config entries looked up by key. The
 * list overload handles trees only. The single-object overload switches on category and, for
 * units, overrides some config values before handing off to a helper for that kind of object.
 * Burning animation prefabs come through a cache held by the instance and keyed by name, so units
 * that share the BurningUnit prefab load it from Resources once. Each helper calls GetComponent
 * before AddComponent, so an object that already has the components is reconfigured instead of
 * getting a second copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurnableCustomization : MapObjectCustomization
{
	public const string BURNED_TREE_SPRITE_KEY = "burnedTree";
	public const string BURNING_TREE_ANIMATION_NAME = "BurningTree";
	public const string BURNING_TREE_ANIMATION_CLIP_KEY = "Burn";
	public const string TREE_TAG = "Tree";
	public const string BURNABLE_TREE_CONFIG_KEY = "tree";
	public const string WILD_FIRE_DATA_KEY = "wildFire";

	public const string BURNING_HERO_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_HERO_ANIMATION_CLIP_KEY = "RagingFire";
	public const string HERO_TAG = "Hero";
	public const string BURNABLE_HERO_CONFIG_KEY = "hero";

	public const string BURNING_CAVEMAN_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_CAVEMAN_ANIMATION_CLIP_KEY = "RagingFire";
	public const string CAVEMAN_GROUND_TAG = "CavemanGround";
	public const string BURNABLE_CAVEMAN_CONFIG_KEY = "cavemanGround";

	public const string BURNING_MONSTER_FLYING_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_MONSTER_FLYING_ANIMATION_CLIP_KEY = "RagingFire";
	public const string MONSTER_FLYING_TAG = "MonsterFlying";
	public const string BURNABLE_MONSTER_FLYING_CONFIG_KEY = "monsterFlying";

	public const string BURNING_MONSTER_GROUND_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_MONSTER_GROUND_ANIMATION_CLIP_KEY = "RagingFire";
	public const string MONSTER_GROUND_TAG = "monsterGround";
	public const string BURNABLE_MONSTER_GROUND_CONFIG_KEY = "monsterGround";

	/// <summary>
	/// Cache for this class's GetBurningAnimation, keyed by resource name. Entries are added only
	/// when a load succeeds.
	/// </summary>
	private Dictionary<string, BurnAnimationController> burningAnimationCache = new Dictionary<string, BurnAnimationController>();

	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
	{
		// The list overload ignores every other category, including Hero and the monster
		// categories that the single-object overload handles.
		if(category != MapObjectCategory.Tree)
		{
			return;
		}

		CustomizeTree(mapObjects);
	}

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		switch(category)
		{
			case MapObjectCategory.Tree:
				BurnableObject burnableTreeData = gameConfig.GetBurnableObjectWithKey(BURNABLE_TREE_CONFIG_KEY);
				MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect(WILD_FIRE_DATA_KEY);

				CustomizeTree(mapObject, burnableTreeData, wildFireData);
				
				break;
			case MapObjectCategory.Hero:
				BurnableObject objData = gameConfig.GetBurnableObjectWithKey(BURNABLE_HERO_CONFIG_KEY);

				// The hero defaults to the mainHero entry. Outside the tutorial (IsTutorial == 0),
				// the hero named by the lastUsedHeroCaveman player preference is used instead when
				// that key is saved.
				MainCaveman loadedHeroData = gameConfig.GetHeroWithKey("mainHero");

				if(stage.IsTutorial == 0 && PlayerPrefs.HasKey("lastUsedHeroCaveman"))
				{
					loadedHeroData = gameConfig.GetHeroWithKey(PlayerPrefs.GetString("lastUsedHeroCaveman"));
				}

				// The hero's restore time is set to its blink time and its burn time to a fixed 4
				// seconds, replacing what the burnable config held for these two fields.
				objData.RestoreTime = loadedHeroData.BlinkTime;
				objData.BurnTime = 4f;

				CustomizeHero(mapObject, objData);
				break;
			case MapObjectCategory.MonsterFlying:
				BurnableObject monsterFlyingObjData = gameConfig.GetBurnableObjectWithKey(BURNABLE_MONSTER_FLYING_CONFIG_KEY);
				// Flying monsters burn for a fixed 4 seconds and can never be restored, overriding
				// the config values.
				monsterFlyingObjData.BurnTime = 4f;
				monsterFlyingObjData.CanBeRestored = false;
				CustomizeMonsterFlying(mapObject, monsterFlyingObjData);
				break;
			case MapObjectCategory.MonsterGround:
				BurnableObject monsterGroundObjData = gameConfig.GetBurnableObjectWithKey(BURNABLE_MONSTER_GROUND_CONFIG_KEY);
				// Ground monsters get the same overrides as flying ones: a 4 second burn and no
				// restore.
				monsterGroundObjData.BurnTime = 4f;
				monsterGroundObjData.CanBeRestored = false;
				CustomizeMonsterGround(mapObject, monsterGroundObjData);
				break;
		}
	}

	private void CustomizeTree(List<GameObject> trees)
	{
		// The config is fetched once for the whole list, and the same objects are passed to every
		// tree.
		BurnableObject burnableTreeData = gameConfig.GetBurnableObjectWithKey(BURNABLE_TREE_CONFIG_KEY);
		MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect(WILD_FIRE_DATA_KEY);

		foreach(GameObject tree	in trees)
		{
			CustomizeTree(tree, burnableTreeData, wildFireData);
		}
	}

	private void CustomizeTree(GameObject tree, BurnableObject data, MapObjectEffect wildFireData)
	{
		Burnable treeBurnable = tree.GetComponent<Burnable>();

		if(treeBurnable == null)
		{
			treeBurnable = tree.AddComponent<Burnable>();
		}
		treeBurnable.fireResistance = data.FireResistance;
		treeBurnable.burnTime = data.BurnTime;
		treeBurnable.fireSpread = data.FireSpread;
		treeBurnable.burnTimeAllowance = data.BurnTimeAllowance;
		treeBurnable.restoreTime = data.RestoreTime;
		treeBurnable.restoreTimeAllowance = data.RestoreTimeAllowance;
		treeBurnable.canBeRestored = data.CanBeRestored;

		// The tree's unburned sprite key is its GameObject name, so each tree must be named after
		// its sprite. When burned, it switches to the shared burnedTree sprite.
		treeBurnable.burnableSprite = tree.GetComponent<tk2dSprite>();
		treeBurnable.normalStateSpriteKey = tree.name;
		treeBurnable.burnedStateSpriteKey = BURNED_TREE_SPRITE_KEY;
		// This goes through the cache, so all trees share one loaded BurningTree prefab. If the
		// resource is missing, the value is null.
		treeBurnable.burningAnimationPrefab = GetBurningAnimation(BURNING_TREE_ANIMATION_NAME);
		treeBurnable.burningAnimationClipName = BURNING_TREE_ANIMATION_CLIP_KEY;
		// Places the burning effect 37 units above the tree's origin.
		treeBurnable.burningEffectPosition = new Vector3(0, 37f, 0);
		// Burning trees deal the wild-fire effect's damage per second, not a value from the tree's
		// own burnable entry.
		treeBurnable.burnDamage = wildFireData.DamagePerSecond;
		
		BoxTrigger treeBoxTrigger = tree.GetComponent<BoxTrigger>();

		if(treeBoxTrigger == null)
		{
			treeBoxTrigger = tree.AddComponent<BoxTrigger>();
		}
		// The tree's trigger reacts to objects tagged Tree or Hero.
		treeBoxTrigger.detectTags.Add(TREE_TAG);
		treeBoxTrigger.detectTags.Add(HERO_TAG);
	}

	private void CustomizeHero(GameObject hero, BurnableObject data)
	{
		Burnable heroBurnable = hero.GetComponent<Burnable>();
		
		if(heroBurnable == null)
		{
			heroBurnable = hero.AddComponent<Burnable>();
		}
		// Units copy only resistance, spread, burn time, restore time and the restore flag. The
		// allowance fields and sprite keys that trees set are not assigned here.
		heroBurnable.fireResistance = data.FireResistance;
		heroBurnable.fireSpread = data.FireSpread;
		heroBurnable.burnTime = data.BurnTime;
		heroBurnable.restoreTime = data.RestoreTime;
		heroBurnable.canBeRestored = data.CanBeRestored;
		heroBurnable.burningAnimationPrefab = GetBurningAnimation(BURNING_HERO_ANIMATION_NAME);
		heroBurnable.burningAnimationClipName = BURNING_HERO_ANIMATION_CLIP_KEY;
		
		BoxTrigger heroBoxTrigger = hero.GetComponent<BoxTrigger>();

		if(heroBoxTrigger == null)
		{
			heroBoxTrigger = hero.AddComponent<BoxTrigger>();
		}
		// Heroes detect trees and other heroes. The monster helpers below detect only trees.
		heroBoxTrigger.detectTags.Add(TREE_TAG);
		heroBoxTrigger.detectTags.Add(HERO_TAG);
	}

	private void CustomizeCaveman(GameObject caveman, BurnableObject data)
	{
		Burnable cavemanBurnable = caveman.GetComponent<Burnable>();
		
		if(cavemanBurnable == null)
		{
			cavemanBurnable = caveman.AddComponent<Burnable>();
		}
		cavemanBurnable.fireResistance = data.FireResistance;
		cavemanBurnable.fireSpread = data.FireSpread;
		cavemanBurnable.burnTime = data.BurnTime;
		cavemanBurnable.restoreTime = data.RestoreTime;
		cavemanBurnable.canBeRestored = data.CanBeRestored;
		cavemanBurnable.burningAnimationPrefab = GetBurningAnimation(BURNING_CAVEMAN_ANIMATION_NAME);
		cavemanBurnable.burningAnimationClipName = BURNING_CAVEMAN_ANIMATION_CLIP_KEY;
		
		BoxTrigger cavemanBoxTrigger = caveman.GetComponent<BoxTrigger>();
		
		if(cavemanBoxTrigger == null)
		{
			cavemanBoxTrigger = caveman.AddComponent<BoxTrigger>();
		}
		// Besides trees and heroes, a caveman's trigger also detects the CavemanGround tag.
		cavemanBoxTrigger.detectTags.Add(TREE_TAG);
		cavemanBoxTrigger.detectTags.Add(HERO_TAG);
		cavemanBoxTrigger.detectTags.Add(CAVEMAN_GROUND_TAG);
	}
	private void CustomizeMonsterGround(GameObject monster, BurnableObject data)
	{
		Burnable monsterBurnable = monster.GetComponent<Burnable>();
		
		if(monsterBurnable == null)
		{
			monsterBurnable = monster.AddComponent<Burnable>();
		}
		monsterBurnable.fireResistance = data.FireResistance;
		monsterBurnable.fireSpread = data.FireSpread;
		monsterBurnable.burnTime = data.BurnTime;
		monsterBurnable.restoreTime = data.RestoreTime;
		monsterBurnable.canBeRestored = data.CanBeRestored;
		monsterBurnable.burningAnimationPrefab = GetBurningAnimation(BURNING_MONSTER_GROUND_ANIMATION_NAME);
		monsterBurnable.burningAnimationClipName = BURNING_MONSTER_GROUND_ANIMATION_CLIP_KEY;
		
		BoxTrigger monsterBoxTrigger = monster.GetComponent<BoxTrigger>();
		
		if(monsterBoxTrigger == null)
		{
			monsterBoxTrigger = monster.AddComponent<BoxTrigger>();
		}
		monsterBoxTrigger.detectTags.Add(TREE_TAG);
	}
	private void CustomizeMonsterFlying(GameObject monster, BurnableObject data)
	{
		Burnable monsterBurnable = monster.GetComponent<Burnable>();
		
		if(monsterBurnable == null)
		{
			monsterBurnable = monster.AddComponent<Burnable>();
		}
		monsterBurnable.fireResistance = data.FireResistance;
		monsterBurnable.fireSpread = data.FireSpread;
		monsterBurnable.burnTime = data.BurnTime;
		monsterBurnable.restoreTime = data.RestoreTime;
		monsterBurnable.canBeRestored = data.CanBeRestored;
		monsterBurnable.burningAnimationPrefab = GetBurningAnimation(BURNING_MONSTER_FLYING_ANIMATION_NAME);
		monsterBurnable.burningAnimationClipName = BURNING_MONSTER_FLYING_ANIMATION_CLIP_KEY;
		
		BoxTrigger monsterBoxTrigger = monster.GetComponent<BoxTrigger>();
		
		if(monsterBoxTrigger == null)
		{
			monsterBoxTrigger = monster.AddComponent<BoxTrigger>();
		}
		monsterBoxTrigger.detectTags.Add(TREE_TAG);
	}

	/// <summary>
	/// Returns the cached prefab when there is one. Otherwise it loads the prefab from Resources
	/// and caches it only if found, so a missing name returns null and is looked up again on the
	/// next call.
	/// </summary>
	public BurnAnimationController GetBurningAnimation(string animationName)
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
}
