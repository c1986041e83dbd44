/*
 * Sets up the AOEDamage component on each projectile just before this unit launches it. It copies
 * in the attacker, the excluded target, the unit's current attack damage and an AOE radius taken
 * from the "artilleryAOEAttack" effect data. That effect data is loaded in Start for level 1 and
 * loaded again whenever LeveledUp gives a new level.
 */
using UnityEngine;

public class ArtilleryAOEDamageController : MonoBehaviour {
	
    const string effectKey = "artilleryAOEAttack";
	
	UnitEffect		 	unitEffectData;
	
	Stats 			 	stats;
	
	UnitProjectileMotionController projectileController;
	
	/// <summary>
	/// Updated on level-up, and the effect data is fetched again for the new level.
	/// </summary>
	int currentLevel = 1;
	
	/// <summary>
	/// Components are fetched in Awake because OnEnable, which runs before Start, already
	/// subscribes to the projectile controller.
	/// </summary>
	void Awake(){
        projectileController = GetComponent<UnitProjectileMotionController>();
		stats = GetComponent<Stats>();
	}
	
	void OnEnable() {
		projectileController.OnWillLaunchProjectile += OnWillLaunchProjectile;
	}
	
	void OnDisable() {
		projectileController.OnWillLaunchProjectile -= OnWillLaunchProjectile;
	}
	
	void Start () {
		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		unitEffectData = gameController.CurrentConfigData.GetUnitEffect(effectKey, currentLevel);
	}
	
	void OnDestroy() {
	}
	
	/// <summary>
	/// The effect is looked up again, so projectiles launched after this use the new level's
	/// radius.
	/// </summary>
	void LeveledUp(Level level) {
		currentLevel = level.CurrentLevel;
		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		unitEffectData = gameController.CurrentConfigData.GetUnitEffect(effectKey, currentLevel);
	}
		
	void OnWillLaunchProjectile(GameObject projectile, GameObject targetEnemy) {
		// While no effect data is loaded, projectiles launch with their AOEDamage left as it was.
		if(unitEffectData == null) {
			return;
		}

		AOEDamage aoeDamage = projectile.GetComponent<AOEDamage>();
		aoeDamage.attacker = gameObject;
		aoeDamage.Radius = unitEffectData.AOE;
		aoeDamage.excludedTarget = targetEnemy;
		aoeDamage.damage = stats.AttackDamage;
	}
}
