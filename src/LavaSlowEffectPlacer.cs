/*
 * Applies one shared, stack-counted slow effect to tagged objects inside a lava trigger. On entry
 * it finds the target's SlowEffect named lavaSlow and raises its StackCounter, or creates,
 * registers and plays a new one. On exit it lowers the counter and ends the effect at zero. Each
 * placer records the effects it touched, so disabling it releases only its own stacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;

public class LavaSlowEffectPlacer : MonoBehaviour
{
	public float slow = 0f;
	public float slowStack = 0f;
	public Modifier.ModifierType modifierType;
	public List<string> detectTags = new List<string>();
	
	public const string LAVA_SLOW_NAME = "lavaSlow";
	/// <summary>
	/// Effects this placer has stacked onto and not yet released on exit. CleanUp lowers each one
	/// once.
	/// </summary>
	private List<SlowEffect> addedSlowEffects = new List<SlowEffect>();

	void OnEnable()
	{
		gameObject.AddEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
		gameObject.AddEventListener<GameObject>("EventOnObjectExit", OnObjectExit);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
		gameObject.RemoveEventListener<GameObject>("EventOnObjectExit", OnObjectExit);
		CleanUp();
	}

	private bool ShouldDetect(GameObject go)
	{
		if(detectTags.Count == 0)
		{
			return false;
		}
		
		return detectTags.Intersect(go.tags()).Any();
	}
	
	void OnObjectEnter(GameObject go)
	{
		if(!ShouldDetect(go))
		{
			return;
		}

		SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
		if(slowEffects != null)
		{
			foreach(SlowEffect slowEffect in slowEffects)
			{
				// Only the effect named lavaSlow is shared; other SlowEffects on the target are
				// left alone. After stacking, the method returns without checking for an
				// EffectsController.
				if(slowEffect.name.Equals(LAVA_SLOW_NAME))
				{
					if(!addedSlowEffects.Contains(slowEffect))
					{
						addedSlowEffects.Add(slowEffect);
					}
					
					slowEffect.StackCounter++;
					return;
				}
			}
		}
		
		EffectsController goEffectsController = go.GetComponent<EffectsController>();
		
		if(goEffectsController == null)
		{
			return;
		}
		
		SlowEffect lavaSlowEffect = go.AddComponent<SlowEffect>();
		lavaSlowEffect.slow = slow;
		lavaSlowEffect.slowStack = slowStack;
		lavaSlowEffect.modifierType = modifierType;

		lavaSlowEffect.name = LAVA_SLOW_NAME;
		// The new effect gets this placer's stack before it is registered and played.
		lavaSlowEffect.StackCounter ++;
		goEffectsController.AddEffect(lavaSlowEffect);
		lavaSlowEffect.PlayEffect(false);
		 
		if(!addedSlowEffects.Contains(lavaSlowEffect))
		{
			addedSlowEffects.Add(lavaSlowEffect);
		}
	}
	
	void OnObjectExit(GameObject go)
	{
		if(!ShouldDetect(go))
		{
			return;
		}
		
		SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
		if(slowEffects != null)
		{
			foreach(SlowEffect slowEffect in slowEffects)
			{
				if(slowEffect.name.Equals(LAVA_SLOW_NAME))
				{
					if(addedSlowEffects.Contains(slowEffect))
					{
						addedSlowEffects.Remove(slowEffect);
					}	
					
					slowEffect.StackCounter--;
					
					// Two overlapping lava areas bring StackCounter to 2. Leaving one gives 1 and
					// the slow stays; leaving both gives 0 and EndFX runs.
					if(slowEffect.StackCounter <= 0)
					{
						slowEffect.EndFX();
					}
				}
			}
		}
	}
	
	private void CleanUp()
	{
		foreach(SlowEffect effect in addedSlowEffects)
		{
			// A destroyed target's effect compares equal to null in Unity and is skipped.
			if(effect == null)
			{
				continue;
			}
			
			effect.StackCounter --;
			
			if(effect.StackCounter <= 0)
			{
				effect.EndFX();
			}
		}
		
		addedSlowEffects.Clear();
	}
}
