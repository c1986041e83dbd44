/*
 * Routes map objects to the customizations registered for their category. The constructor builds
 * one instance of each customization and files it under one or more categories. Several categories
 * share an instance (monsters, cavemen, lava, water), and Tar, LavaPath, LavaPool and the water
 * categories run more than one customization. Customize looks up the category's list, copies
 * gameConfig and currentStage onto each customization just before calling it, and runs them in
 * registration order. Categories with nothing registered are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

using Object = System.Object;

public class MapObjectCustomizationHandler
{
	//## Game Config ##
	public CavemanConfigXML gameConfig;
	
	//## Current Stage ##
	public Stage currentStage;
	
	/// <summary>
	/// Maps each category to its customizations in the order Add was called, and that order is the
	/// run order.
	/// </summary>
	private Dictionary<MapObjectCategory, List<MapObjectCustomization>> customizationScripts = new Dictionary<MapObjectCategory, List<MapObjectCustomization>> ();

	public MapObjectCustomizationHandler ()
	{
		RockSlideDebrisCustomization rockSlideDebrisCustom = new RockSlideDebrisCustomization ();
		Add (MapObjectCategory.RockDebris, rockSlideDebrisCustom);

		BurnableHeroCustomization burnableHeroCustom = new BurnableHeroCustomization ();
		Add (MapObjectCategory.Hero, burnableHeroCustom);

		BurnableMonsterCustomization burnableMonsterCustom = new BurnableMonsterCustomization ();
		Add (MapObjectCategory.MonsterFlying, burnableMonsterCustom);
		Add (MapObjectCategory.MonsterGround, burnableMonsterCustom);

		BurnableCavemanCustomization burnableCavemanCustom = new BurnableCavemanCustomization ();
		Add (MapObjectCategory.CavemanMelee, burnableCavemanCustom);
		Add(MapObjectCategory.CavemanRanged, burnableCavemanCustom);

		TreeCustomization treeCustom = new TreeCustomization ();
		Add (MapObjectCategory.Tree, treeCustom);

		BarricadeCustomization barricadeCustom = new BarricadeCustomization ();
		Add (MapObjectCategory.BoneBarricade, barricadeCustom);

		
		// Tar runs three customizations in this order: burnable setup, slow, then bubbles.
		BurnableTarCustomization burnableTarCustom = new BurnableTarCustomization ();
		Add (MapObjectCategory.Tar, burnableTarCustom);

		TarSlowCustomization tarSlowCustom = new TarSlowCustomization ();
		Add (MapObjectCategory.Tar, tarSlowCustom);

		BubblingCustomization bubblingCustom = new BubblingCustomization();
		Add (MapObjectCategory.Tar, bubblingCustom);

		CactusPrickCustomization cactusCustom = new CactusPrickCustomization ();
		Add (MapObjectCategory.Cactus, cactusCustom);

		VolcanoCustomization volcanoCustom = new VolcanoCustomization ();
		Add (MapObjectCategory.ExplodingVolcano, volcanoCustom);

		LavaSlowCustomization lavaSlowCustom = new LavaSlowCustomization ();
		Add (MapObjectCategory.LavaPath, lavaSlowCustom);
		Add (MapObjectCategory.LavaPool, lavaSlowCustom);

		LavaBurnCustomization lavaBurnCustom = new LavaBurnCustomization ();
		Add (MapObjectCategory.LavaPath, lavaBurnCustom);
		Add (MapObjectCategory.LavaPool, lavaBurnCustom);

		// The scorched earth customization calls the lava slow and burn instances directly for its
		// lava pieces. Those nested calls do not pass through this handler, so it does not refresh
		// gameConfig and stage on them for that call.
		TransformableScorchedEarthCustomization scorchedEarthCustom = new TransformableScorchedEarthCustomization ();
		scorchedEarthCustom.lavaSlowCustomization = lavaSlowCustom;
		scorchedEarthCustom.lavaBurnCustomization = lavaBurnCustom;
		Add (MapObjectCategory.ScorchedEarth, scorchedEarthCustom);

		WaterSlowCustomization waterSlowCustom = new WaterSlowCustomization ();
		Add (MapObjectCategory.WaterPath, waterSlowCustom);
		Add (MapObjectCategory.WaterPool, waterSlowCustom);

		WaterAnimationCustomization waterAnimCustom = new WaterAnimationCustomization ();
		Add (MapObjectCategory.WaterPath,waterAnimCustom);
		Add (MapObjectCategory.WaterPool, waterAnimCustom);
	}
	
	/// <summary>
	/// gameConfig and currentStage must be set before calling. They are reassigned on every
	/// customization each time, so a shared instance sees the current values whenever it runs
	/// through here.
	/// </summary>
	public void Customize (MapObjectCategory category, List<GameObject> mapObjects)
	{
		if (customizationScripts.ContainsKey (category)) {
			List<MapObjectCustomization> customs = customizationScripts [category];
			
			foreach (MapObjectCustomization custom in customs) {
				custom.gameConfig = gameConfig;
				custom.stage = currentStage;
				custom.Customize (category, mapObjects);
			}
		}
	}
	
	public void Customize (MapObjectCategory category, GameObject mapObject)
	{
		if (customizationScripts.ContainsKey (category)) {
			List<MapObjectCustomization> customs = customizationScripts [category];
			
			foreach (MapObjectCustomization custom in customs) {
				custom.gameConfig = gameConfig;
				custom.stage = currentStage;
				custom.Customize (category, mapObject);
			}
		}
	}
	
	/// <summary>
	/// Creates the category's list on first use. The same customization may be added to many
	/// categories, and if added twice to one it would run twice.
	/// </summary>
	private void Add (MapObjectCategory category, MapObjectCustomization custom)
	{
		if (customizationScripts.ContainsKey (category)) {
			List<MapObjectCustomization> customs = customizationScripts [category];
			customs.Add (custom);
		} else {
			List<MapObjectCustomization> customs = new List<MapObjectCustomization> ();
			customizationScripts.Add (category, customs);
			customs.Add (custom);
		}
	}
}
