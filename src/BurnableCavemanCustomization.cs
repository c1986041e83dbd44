using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the cave's melee and ranged cavemen burnable from the "cavemanGround" entry. Units come
/// from a pool and are fitted at every spawn, so one that already has a Burnable is left as it is.
/// </summary>
public class BurnableCavemanCustomization : MapObjectCustomization
{
	public const string BURNING_CAVEMAN_ANIMATION_NAME = "BurningUnit";
	public const string BURNING_CAVEMAN_ANIMATION_CLIP_KEY = "RagingFire";
	public const string BURNABLE_CAVEMAN_CONFIG_KEY = "cavemanGround";

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		if (category != MapObjectCategory.CavemanMelee && category != MapObjectCategory.CavemanRanged)
		{
			return;
		}
		if (mapObject.GetComponent<Burnable>() != null)
		{
			return;
		}

		BurnableObject data = gameConfig.GetBurnableObjectWithKey(BURNABLE_CAVEMAN_CONFIG_KEY);
		CustomizeCaveman(mapObject, data);
	}

	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
	{
		foreach (GameObject mapObject in mapObjects)
		{
			Customize(category, mapObject);
		}
	}

	/// <summary>
	/// A burning caveman sets fire to the trees, heroes and cavemen it touches.
	/// </summary>
	private void CustomizeCaveman(GameObject caveman, BurnableObject data)
	{
		List<string> detectTags = new List<string>();
		detectTags.Add("Tree");
		detectTags.Add("Hero");
		detectTags.Add("CavemanMelee");

		Burnable burn = caveman.AddComponent<Burnable>();
		burn.detectTags = detectTags;
		burn.fireResistance = data.FireResistance;
		burn.fireSpread = data.FireSpread;
		burn.burnTime = data.BurnTime;
		burn.burnTimeAllowance = data.BurnTimeAllowance;
		burn.restoreTime = data.RestoreTime;
		burn.restoreTimeAllowance = data.RestoreTimeAllowance;
		burn.canBeRestored = data.CanBeRestored;
		burn.burningAnimationPrefab = GetBurningAnimation(BURNING_CAVEMAN_ANIMATION_NAME);
		burn.burningAnimationClipName = BURNING_CAVEMAN_ANIMATION_CLIP_KEY;
		burn.burningEffectPosition = new Vector3(0f, 0f, -0.01f);

		BoxTrigger detector = caveman.GetComponent<BoxTrigger>();
		if (detector == null)
		{
			detector = caveman.AddComponent<BoxTrigger>();
		}
		detector.AddDetectTags(detectTags);

		if (caveman.GetComponent<EffectsController>() == null)
		{
			caveman.AddComponent<EffectsController>();
		}

		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			caveman.AddComponent<NetworkBurnable>();
		}
	}
}
