/*
 * Makes tar map objects burnable. It tags each one Tar, configures a Burnable from the tar entry
 * in the game config and the tarFire effect, picks a burning animation and offset by name, and
 * attaches a trigger, an EffectsController and, when networked, a NetworkBurnable. The config
 * lookups happen once per Customize call and are shared by every object in a list, so gameConfig
 * must be set on this instance beforehand. Objects of any other category are left alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TagFrenzy;

public class BurnableTarCustomization : MapObjectCustomization
{
	public const string BURNABLE_TAR_CONFIG_KEY = "tar";
	
	public const string TAR_FIRE_DATA_KEY = "tarFire";
	
	public const string BURNING_TAR_POOL_LARGE_ANIMATION_NAME = "BurningTarPoolLarge";
	
	public const string BURNING_TAR_POOL_SMALL_ANIMATION_NAME = "BurningTarPoolSmall";

	public const string BURNING_TAR_ANIMATION_NAME = "BurningTar";

	public const string BURNING_TAR_ANIMATION_CLIP_KEY = "Burning";
	
	public BurnableTarCustomization ()
	{
		
	}
	
	public override void Customize (MapObjectCategory category, List<GameObject> mapObjects)
	{
		if (category != MapObjectCategory.Tar) {
			return;
		}
		
		BurnableObject burnableData = gameConfig.GetBurnableObjectWithKey (BURNABLE_TAR_CONFIG_KEY);
		MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect (TAR_FIRE_DATA_KEY);
		
		CustomizeTar (mapObjects, burnableData, wildFireData);
	}

	public override void Customize (MapObjectCategory category, GameObject mapObject) 
	{
		if (category != MapObjectCategory.Tar) {
			return;
		}
		
		BurnableObject burnableData = gameConfig.GetBurnableObjectWithKey (BURNABLE_TAR_CONFIG_KEY);
		MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect (TAR_FIRE_DATA_KEY);
		
		CustomizeTar (mapObject, burnableData, wildFireData);
	}
	
	private void CustomizeTar (List<GameObject> tars, BurnableObject burnableData, MapObjectEffect wildFireData)
	{
		foreach (GameObject tar in tars) {
			CustomizeTar (tar, burnableData, wildFireData);
		}
	}
	
	private void CustomizeTar (GameObject tar, BurnableObject burnableData, MapObjectEffect tarFireData)
	{
		//Add tag to game object for simpler detection.
		tar.AddTag ("Tar");
		
		// The Burnable and the trigger both receive this same list of tags.
		List<string> detectTags = new List<string> ();
		detectTags.Add ("Tree");
		detectTags.Add ("Hero");
		detectTags.Add ("monsterGround");
		detectTags.Add ("CavemanMelee");
		
		//Setup Burnable Script
		Burnable burn = tar.GetComponent<Burnable> ();
		
		// An existing Burnable is reused and its settings overwritten, so running this twice does
		// not add a second one. burnableData and tarFireData are dereferenced without checks and
		// must both be present.
		if (burn == null) {
			burn = tar.AddComponent<Burnable> ();
		}
		
		burn.detectTags = detectTags;
		burn.fireResistance = burnableData.FireResistance;
		burn.burnTime = burnableData.BurnTime;
		burn.fireSpread = burnableData.FireSpread;
		burn.burnTimeAllowance = burnableData.BurnTimeAllowance;
		burn.restoreTime = burnableData.RestoreTime;
		burn.restoreTimeAllowance = burnableData.RestoreTimeAllowance;
		burn.canBeRestored = burnableData.CanBeRestored;
		
		burn.burnableSprite = tar.GetComponent<tk2dSprite> ();
		burn.normalStateSpriteKey = tar.name;
		burn.burnedStateSpriteKey = tar.name;
		
		// large is tested before small, so a name containing both uses the large pool animation.
		// The curve offset (-8, 18) applies only to names with neither word.
		if (tar.name.Contains ("large")) {
			burn.burningAnimationPrefab = GetBurningAnimation (BURNING_TAR_POOL_LARGE_ANIMATION_NAME);
			burn.burningEffectPosition = new Vector3 (0, 0, -.01f);
		} else if (tar.name.Contains ("small")) {
			burn.burningAnimationPrefab = GetBurningAnimation (BURNING_TAR_POOL_SMALL_ANIMATION_NAME);
			burn.burningEffectPosition = new Vector3 (0, 0, -.01f);
		} else {
			burn.burningAnimationPrefab = GetBurningAnimation (BURNING_TAR_ANIMATION_NAME);
			
			if (tar.name.Contains ("curve")) {
				burn.burningEffectPosition = new Vector3 (-8, 18, -.01f);
			} else {
				burn.burningEffectPosition = new Vector3 (0, 0, -.01f);
			}
		}
		
		// The effect rotation is the negated z Euler angle, so a tar rotated 30 degrees gets -30.
		burn.burningEffectRotation = -tar.transform.eulerAngles.z;
		burn.burningAnimationClipName = BURNING_TAR_ANIMATION_CLIP_KEY;
		
		burn.mapObjectEffectData = tarFireData;
		burn.burnDamage = tarFireData.DamagePerSecond;
		
		//Setup Trigger
		Trigger trigger = tar.GetComponent<Trigger> ();
		
		// An existing Trigger of any kind is kept. Otherwise curved tar gets a MeshTrigger and all
		// other tar a BoxTrigger.
		if (tar.name.Contains ("curve")) {
			if (trigger == null) {
				trigger = tar.AddComponent<MeshTrigger> ();
			}
		} else {
			if (trigger == null) {
				trigger = tar.AddComponent<BoxTrigger> ();
			}
		}
		
		trigger.AddDetectTags (detectTags);
		
		burn.gameObject.AddComponent<EffectsController> ();
		
		// NetworkBurnable is added only while this peer is a server or client. In a session with
		// no network connection, Network.peerType is Disconnected.
		if (Network.peerType != NetworkPeerType.Disconnected) {
			NetworkBurnable nBurnable = tar.AddComponent<NetworkBurnable> ();
		}
	}
}
