/*
 * Applies a stacking damage effect to tagged objects while they overlap a debris piece, driven by
 * enter and exit events raised on this game object. The first overlap adds a RockSlideDebrisEffect
 * and starts it. Later overlaps only raise its StackCounter, and exits lower it until the effect
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Object = System.Object;
using TagFrenzy;

public class RockSlideDebrisEffectPlacer : MonoBehaviour
{
	public List<string> detectTags = new List<string> ();
	public float damage = 0;
	public float interval = 0;

	void OnEnable ()
	{
		gameObject.AddEventListener<GameObject> ("EventOnObjectEnter", OnObjectEnter);
		gameObject.AddEventListener<GameObject> ("EventOnObjectExit", OnObjectExit);
	}

	void OnDisable ()
	{
		gameObject.RemoveEventListener<GameObject> ("EventOnObjectEnter", OnObjectEnter);
		gameObject.RemoveEventListener<GameObject> ("EventOnObjectExit", OnObjectExit);
	}

	bool ShouldDetect (GameObject go)
	{
		if (detectTags.Count == 0) {
			return false;
		}
				
		return detectTags.Intersect (go.tags ()).Any ();
	}

	void OnObjectEnter (GameObject go)
	{
		if (!ShouldDetect (go)) {
			return;
		}

		EffectsController effectsController = go.GetComponent<EffectsController> ();

		// Objects without an EffectsController are ignored on enter, but OnObjectExit does not
		// check for one.
		if (effectsController == null) {
			return;
		}

		RockSlideDebrisEffect debrisEffect = go.GetComponent<RockSlideDebrisEffect> ();
				
		if (debrisEffect != null) {
			debrisEffect.StackCounter++;
		} else {
			debrisEffect = go.AddComponent<RockSlideDebrisEffect> ();
			debrisEffect.damage = damage;
			effectsController.AddEffect (debrisEffect);
			debrisEffect.PlayEffect (interval, false);
			debrisEffect.StackCounter++;
		}
	}

	void OnObjectExit (GameObject go)
	{
		if (!ShouldDetect (go)) {
			return;
		}
		
		RockSlideDebrisEffect debrisEffect = go.GetComponent<RockSlideDebrisEffect> ();
		
		// Example: walking into two overlapping pieces makes the count 2. Leaving one brings it to
		// 1 and the effect keeps running, and leaving the other reaches 0 and calls EndFX.
		if (debrisEffect != null) {
			debrisEffect.StackCounter--;
			
			if (debrisEffect.StackCounter <= 0) {
				debrisEffect.EndFX ();
			}
		}
	}
}
