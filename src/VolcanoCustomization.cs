/*
 * Replaces each exploding-volcano placeholder on the map with a configured volcano. It gets the
 * volcano prefab, falling back to the asset bundle held by the AssetBundleManager when GetPrefab
 * returns nothing. It gathers the positions of all ScorchedEarth objects and instantiates the
 * volcano at the placeholder's position and parent. It then applies fixed projectile tuning plus
 * config timing and registers the volcano with the MapHolderHandler. Damage comes from the
 * player's rock slide upgrade level, and the placeholder is then destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolcanoCustomization : MapObjectCustomization {
    
    public const string VOLCANO_1_KEY = "volcano1";
    public const string ROCK_SLIDE_KEY = "rockSlide";

    public const string VOLCANO_PREFAB = "Volcano";
    
    /// <summary>
    /// Found once in the scene on first use and cached for later calls.
    /// </summary>
    private MapHolderHandler mapHolderHandler;

    public override void Customize(MapObjectCategory category, GameObject mapObject) {
        if (category == MapObjectCategory.ExplodingVolcano) {
            // When GetPrefab returns null, the main asset of the "Volcano" bundle, looked up by
            // the URL and version from the assets checker, is used instead.
            GameObject volcanoPrefab = GetPrefab(VOLCANO_PREFAB);

            if (volcanoPrefab == null) {
                AssetBundleInfo volcanoAssetInfo = GameHandler.Instance.AssetsChecker.GetAssetBundleInfo(VOLCANO_PREFAB);
                AssetBundle volcanoBundle = AssetBundleManager.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(volcanoAssetInfo.URL, volcanoAssetInfo.Version)); 
                volcanoPrefab = volcanoBundle.mainAsset as GameObject; 
            }

            if (mapHolderHandler == null) {
                mapHolderHandler = GameObject.FindObjectOfType(typeof(MapHolderHandler)) as MapHolderHandler;
            }
            // Every ScorchedEarth on the map contributes its position, converted to 2D by dropping
            // z.
            List<GameObject> scorchedEarths = mapHolderHandler.GetObjects(MapObjectCategory.ScorchedEarth);
            List<Vector2> scorchedEarthPositions = new List<Vector2>();
            foreach (GameObject scorchedEarth in scorchedEarths) {
                scorchedEarthPositions.Add(scorchedEarth.transform.position);
            }

            Volcano volcanoStat = gameConfig.GetVolcanoWithId(VOLCANO_1_KEY);

            GameObject newVolcano = (GameObject)GameObject.Instantiate(
                volcanoPrefab, mapObject.transform.position,
                Quaternion.identity);
            newVolcano.transform.parent = mapObject.transform.parent;
            VolcanoController volcanoController = newVolcano.GetComponent<VolcanoController>();
            // Projectile speed, resolution and height are fixed here; eruption and warning timings
            // come from the "volcano1" config entry.
            volcanoController.projectileSpeed = 800.0f;
            volcanoController.projectileResolution = 0.02f;
            volcanoController.projectileHeight = 300;
            volcanoController.eruptionInterval = volcanoStat.EruptionInterval;
            volcanoController.smokeScheduleBeforeExplosion = volcanoStat.SmokeScheduleBeforeExplosion;
            volcanoController.shakeScheduleBeforeExplosion = volcanoStat.ShakeScheduleBeforeExplosion;
            volcanoController.volcanoStartDelay = volcanoStat.VolcanoStartDelay;

            // Always associate volcano with its relevant ScorchedEarth on SpawnObject. 
            // Used to prevent projectile from hitting objects belonging from another ScorchedEarth
            volcanoController.scorchedEarthPositions = scorchedEarthPositions;

            // The new volcano is registered under the ExplodingVolcano category.
            mapHolderHandler.AddObject(category, newVolcano);

            GAUpgradeLevel giantStoneUpgradeLevel = GameHandler.Instance.UserSaveData.GetUpgradeLevel(ROCK_SLIDE_KEY);
            GodAbility giantStoneUpgradeOption = gameConfig.GetGodAbility(ROCK_SLIDE_KEY);
            GodAbilityUpgrade currentGAUpgrade = giantStoneUpgradeOption.GetUpgrade(giantStoneUpgradeLevel.currentLevel);
            // Damage is the config multiplier times the rock slide ability's damage at the
            // player's current upgrade level; a multiplier of 2 and upgrade damage of 50 give 100.
            volcanoController.damage = volcanoStat.DamageMultiplier * currentGAUpgrade.Damage;

            // The placeholder goes away, leaving the new volcano at its position and under its
            // parent.
            GameObject.Destroy(mapObject);
        }
    }

    /// <summary>
    /// Other categories are ignored; each object in the list is handled through the single-object
    /// overload.
    /// </summary>
    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects) {
        if (category != MapObjectCategory.ExplodingVolcano) { return; }
        foreach (GameObject mapObject in mapObjects) {
            Customize(category, mapObject);
        }
    }
}
