/*
 * Configures the player's hero so it can catch fire and be restored. Customize reads the hero burn
 * settings from the game config and replaces the restore time with the chosen hero's BlinkTime. It
 * also fixes the burn time. CustomizeHero then copies these settings onto Burnable and BoxTrigger
 * components. When a network session is active, it also adds a NetworkBurnable. Other categories,
 * and the list overload, change nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurnableHeroCustomization: MapObjectCustomization {

    public const string BURNING_HERO_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_HERO_ANIMATION_CLIP_KEY = "RagingFire";
    public const string BURNABLE_HERO_CONFIG_KEY = "hero";
    
    public BurnableHeroCustomization() { }

    //this customization is a burn effect and the tag is "Tree"
    public override void Customize(MapObjectCategory category, GameObject mapObject) { 
        if (category == MapObjectCategory.Hero) {          
            BurnableObject burnableObjectData = gameConfig.GetBurnableObjectWithKey(BURNABLE_HERO_CONFIG_KEY);
            // always use the base hero's restore time, since the hero object for the current stage is not up yet.
            MainCaveman heroData = gameConfig.GetHeroWithKey("mainHero");
            // Outside the tutorial, a saved last-used hero key replaces the default "mainHero"
            // lookup, so the restore time follows the hero the player last picked.
            if (stage.IsTutorial == 0 && PlayerPrefs.HasKey("lastUsedHeroCaveman"))
            {
                // get one in case player immediately enters into tutorial & then enters goes into a stage
                heroData = gameConfig.GetHeroWithKey(PlayerPrefs.GetString("lastUsedHeroCaveman"));
            }
            // These assignments overwrite fields of the fetched config object before it is
            // applied, so the config's own restore and burn times are not what the hero gets.
            burnableObjectData.RestoreTime = heroData.BlinkTime;
            burnableObjectData.BurnTime = 4.0f;
            CustomizeHero(mapObject, burnableObjectData);
        }
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects) { }

    //customize the hero
    private void CustomizeHero(GameObject hero, BurnableObject data) {
        // The hero reacts to both "Tree" and "Hero" tagged objects, and the same list instance is
        // handed to both Burnable and BoxTrigger.
        List<string> detectTags = new List<string>();
        detectTags.Add("Tree");
        detectTags.Add("Hero");
        // Existing Burnable and BoxTrigger components are reused rather than duplicated when this
        // runs on a hero that already has them.
        Burnable burn = hero.GetComponent<Burnable>();
        if (burn == null) {
            burn = hero.AddComponent<Burnable>();
        }
        burn.detectTags = detectTags;
        burn.fireResistance = data.FireResistance;
        burn.fireSpread = data.FireSpread;
        burn.burnTime = data.BurnTime;
        burn.restoreTime = data.RestoreTime;
        burn.canBeRestored = data.CanBeRestored;
        burn.burningEffectPosition = new Vector3(0.0f, 0f, -0.01f);
        BoxTrigger detector = hero.GetComponent<BoxTrigger>();
        if (detector == null) {
            detector = hero.AddComponent<BoxTrigger>();
        }
        detector.AddDetectTags(detectTags);
        
        // The network component is attached only while connected and only if the hero lacks one.
        if (Network.peerType != NetworkPeerType.Disconnected) 
        {
            NetworkBurnable networkComp = hero.GetComponent<NetworkBurnable>();
            if (networkComp == null) {
                networkComp = hero.AddComponent<NetworkBurnable>();
            }
        }
    }
}
