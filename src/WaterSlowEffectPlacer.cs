/*
 * Applies a stacked water slow to tagged objects that enter this water, and removes it once they
 * have left every water. It listens for enter and exit events on its own object. On entry, it
 * either raises the stack count of an existing water slow or adds a new SlowEffect through the
 * object's EffectsController, reduced by that object's water resistance. On exit, it lowers the
 * count and ends the effect at zero. Disabling the component runs the exit handling for every
 * current contact.
 */
using UnityEngine;
using TagFrenzy;
using System.Collections.Generic;
using System.Linq;

public class WaterSlowEffectPlacer : MonoBehaviour { 

	public const string WATER_SLOW_NAME = "waterSlow";
    // this related to slow value that will affect on character
	public float slow;
    // this related to slow animation
	public float slowStack;

	public Modifier.ModifierType modifierType;

    public const string prefabName = "WaterEffect";
    public GameObject waterSlowAnimationPrefab;
	
	/// <summary>
	/// An empty list disables detection entirely, so no object is ever slowed.
	/// </summary>
	public List<string> detectTags = new List<string>();

    public bool shouldShowSlowAnimation = true;

	/// <summary>
	/// The handlers are registered while enabled and removed in OnDisable, so they fire only while
	/// the component is active.
	/// </summary>
	void OnEnable () {
		gameObject.AddEventListener<GameObject>("EventOnObjectEnter",OnObjectEnter);	
		gameObject.AddEventListener<GameObject>("EventOnObjectExit",OnObjectExit);	
	}

	void OnDisable() {
		gameObject.RemoveEventListener<GameObject>("EventOnObjectEnter",OnObjectEnter);	
		gameObject.RemoveEventListener<GameObject>("EventOnObjectExit",OnObjectExit);
		// Every current contact is treated as exiting, so stacks drop and slows end instead of
		// lingering. This requires a Trigger on the same object.
		List<Collider> contacts = GetComponent<Trigger>().Contacts;
		if (contacts != null) {
			foreach (Collider collider in contacts) {
				OnObjectExit(collider.gameObject);
			}
		}
	}

	bool ShouldDetect(GameObject go) {
		if (detectTags.Count == 0) {
			return false;
		}
		return detectTags.Intersect(go.tags()).Any();
	}

	float GetObjectWaterResistance(GameObject go) {
		float waterRes = 0.0f;
		// Resistance is chosen by the first matching tag in this order; an object with none of
		// these tags has resistance 0.
		if(go.tags().Contains("Hero")) {
			waterRes = go.GetComponent<HeroStateController>().HeroData.WaterResistance;
		} else if(go.tags().Contains("monsterGround")) {
			waterRes = go.GetComponent<MonsterMeleeStateController>().monsterData.WaterResistance;
		} else if (go.tags().Contains("CavemanMelee")) {
            waterRes = go.GetComponent<UnitMeleeController>().UnitData.WaterResistance;
        } else if (go.tags().Contains("CavemanRanged")) {
            waterRes = go.GetComponent<UnitRangedStateController>().UnitData.WaterResistance;
        } 
		return waterRes;
	}

	void OnObjectEnter(GameObject go) {
		if (!ShouldDetect(go)) {
			return;
		}
		
		// An object that already carries a water slow only gets its stack raised, so overlapping
		// waters share one effect.
		SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
		if (slowEffects != null) {
			foreach (SlowEffect slowEffect in slowEffects) {
				if (slowEffect.name.Equals(WATER_SLOW_NAME)) {
					slowEffect.StackCounter ++;
					return;
				}
			}
		}

        if(waterSlowAnimationPrefab == null) {
            waterSlowAnimationPrefab = Resources.Load(prefabName) as GameObject;
        }

		// Objects without an EffectsController are not slowed at all.
		EffectsController effectsController = go.GetComponent<EffectsController>();
		if (effectsController == null) {
			return;
		}
		
		SlowEffect newSlowEffect = go.AddComponent<SlowEffect>();
		float waterRes = GetObjectWaterResistance(go);
		// Resistance is subtracted from both values; a slow of 0.5 with resistance 0.2 becomes
		// 0.3.
		newSlowEffect.slow = slow - waterRes;
		newSlowEffect.slowStack = slowStack - waterRes;
		newSlowEffect.modifierType = modifierType;
		newSlowEffect.name = WATER_SLOW_NAME;
		newSlowEffect.StackCounter ++;
        if (shouldShowSlowAnimation) {
		    newSlowEffect.slowEffectAnimationPrefab = waterSlowAnimationPrefab;
        }
		effectsController.AddEffect(newSlowEffect);
		newSlowEffect.PlayEffect(false);
	}

	void OnObjectExit(GameObject go) {
		if (!ShouldDetect(go)) {
			return;
		}
		
		SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
		if (slowEffects != null) {
			foreach (SlowEffect slowEffect in slowEffects) {
				// Each exit lowers the count, and the effect ends only at zero. For example,
				// entering two pools gives 2, leaving one gives 1, and leaving the other gives 0
				// and calls EndFX.
				if (slowEffect.name.Equals(WATER_SLOW_NAME)) {
					slowEffect.StackCounter --;
					if (slowEffect.StackCounter <= 0) {
                        slowEffect.EndFX();
					}
				}
			}
		}
	}

}
