/*
 * Makes flying and ground monsters burnable when their map objects are customized. Customize skips
 * any object that already has a Burnable. For the two monster categories, it loads that category's
 * burn settings from the game config, forces the monster to be unrestorable and sets its burn time
 * to 2. A category-specific helper then attaches Burnable and BoxTrigger components that react to
 * "Tree" tagged objects. Ground monsters also get a NetworkBurnable when a network session is
 * active. The list overload does nothing, so monsters are only handled one object at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurnableMonsterCustomization: MapObjectCustomization {

    public const string BURNING_MONSTER_FLYING_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_MONSTER_FLYING_ANIMATION_CLIP_KEY = "RagingFire";
    public const string MONSTER_FLYING_TAG = "monsterFlying";
    public const string BURNABLE_MONSTER_FLYING_CONFIG_KEY = "monsterFlying";
    public const string BURNING_MONSTER_GROUND_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_MONSTER_GROUND_ANIMATION_CLIP_KEY = "RagingFire";
    public const string MONSTER_GROUND_TAG = "monsterGround";
    public const string BURNABLE_MONSTER_GROUND_CONFIG_KEY = "monsterGround";

    public BurnableMonsterCustomization() { }

    //this customization is a burn effect and the tag is "Tree"
    public override void Customize(MapObjectCategory category, GameObject mapObject) { 
        // An object that already has Burnable is left untouched, so each monster is set up at most
        // once here. Categories other than the two monster ones fall through the switch unchanged.
        Burnable burn = mapObject.GetComponent<Burnable>();
        if (burn != null) { return; }
        switch (category) {
            case MapObjectCategory.MonsterFlying:
                BurnableObject monsterFlyingData = gameConfig.GetBurnableObjectWithKey(BURNABLE_MONSTER_FLYING_CONFIG_KEY);
                // Monsters never recover from burning and burn for 2, overriding whatever the
                // config entry holds for these two fields.
                monsterFlyingData.CanBeRestored = false;
                monsterFlyingData.BurnTime = 2;
                CustomizeFlyingMonster(mapObject, monsterFlyingData);
                break;
            case MapObjectCategory.MonsterGround:
                BurnableObject monsterGroundData = gameConfig.GetBurnableObjectWithKey(BURNABLE_MONSTER_GROUND_CONFIG_KEY);
                monsterGroundData.CanBeRestored = false;
                monsterGroundData.BurnTime = 2;
                CustomizeGroundMonster(mapObject, monsterGroundData);
                break;    
        }
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects) { }

    /// <summary>
    /// The flying and ground helpers differ only in burn effect depth (-0.5 versus -0.01 on z) and
    /// in the network component that only the ground helper adds.
    /// </summary>
    private void CustomizeFlyingMonster(GameObject monster, BurnableObject data) { 
        // Monsters detect only "Tree" tagged objects, unlike the hero, which also detects "Hero".
        List<string> detectTags = new List<string>();
        detectTags.Add("Tree");
        Burnable burn = monster.GetComponent<Burnable>();
        if (burn == null) {
            burn = monster.AddComponent<Burnable>();
        }
        burn.detectTags = detectTags;
        burn.fireResistance = data.FireResistance;
        burn.fireSpread = data.FireSpread;
        burn.burnTime = data.BurnTime;
        burn.restoreTime = data.RestoreTime;
        burn.canBeRestored = data.CanBeRestored;
        burn.burningEffectPosition = new Vector3(0.0f, 0f, -0.5f);
        BoxTrigger detector = monster.GetComponent<BoxTrigger>();
        if (detector == null) {
            detector = monster.AddComponent<BoxTrigger>();
        }
        detector.AddDetectTags(detectTags);
    }

    private void CustomizeGroundMonster(GameObject monster, BurnableObject data) { 
        List<string> detectTags = new List<string>();
        detectTags.Add("Tree");
        Burnable burn = monster.GetComponent<Burnable>();
        if (burn == null) {
            burn = monster.AddComponent<Burnable>();
        }
        burn.detectTags = detectTags;
        burn.fireResistance = data.FireResistance;
        burn.fireSpread = data.FireSpread;
        burn.burnTime = data.BurnTime;
        burn.restoreTime = data.RestoreTime;
        burn.canBeRestored = data.CanBeRestored;
        burn.burningEffectPosition = new Vector3(0.0f, 0f, -0.01f);
        BoxTrigger detector = monster.GetComponent<BoxTrigger>();
        if (detector == null) {
            detector = monster.AddComponent<BoxTrigger>();
        }
        detector.AddDetectTags(detectTags);
        
        // While connected, a NetworkBurnable is added directly; the Burnable check in Customize
        // means this path only runs on monsters not yet made burnable.
        if (Network.peerType != NetworkPeerType.Disconnected) 
        {
            NetworkBurnable networkComp = monster.AddComponent<NetworkBurnable>();
        }
    }
}
