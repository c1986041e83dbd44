/*
 * Applies freeze and mud-slow debuffs to a monster. A FreezeDebuffAdded subscriber takes over
 * freezing entirely; without one, an IceboxDebuff component on the same object is added or
 * re-frozen. A mud slow notifies its subscriber and then still builds a MudthrowerEffect with a
 * multiplicative move-speed modifier, registered through the object's EffectsController.
 */
using UnityEngine;

public class MonsterDebuffHandler : MonoBehaviour {
	public GameObject mudSlowEffectPrefab;

	public System.Action FreezeDebuffAdded;
	public System.Action<UnitEffect> MudSlowDebuffAdded;

	public void AddFreezeDebuff() {
		if (FreezeDebuffAdded != null) {
			FreezeDebuffAdded ();
		} else {

			IceboxDebuff iceboxEffect = GetComponent<IceboxDebuff> ();
			if (iceboxEffect == null) {
				iceboxEffect = gameObject.AddComponent<IceboxDebuff> ();
			} else {
				iceboxEffect.Freeze (true);
			}
		}
	}

	public void RemoveFreezeDebuff() {
		IceboxDebuff iceboxEffect = GetComponent<IceboxDebuff> ();
		if (iceboxEffect != null) {
			iceboxEffect.Unfreeze ();
		}
	}


	public void AddMudSlowDebuff(UnitEffect data) {
		if (MudSlowDebuffAdded != null) {
			MudSlowDebuffAdded (data);
		}
		EffectsController effecController = GetComponent<EffectsController> ();
		// Without an EffectsController no MudthrowerEffect is added at all.
		if (effecController == null)
			return;
		MudthrowerEffect mudthrowerEffect = gameObject.AddComponent<MudthrowerEffect>();
		mudthrowerEffect.Duration = data.Duration;
		mudthrowerEffect.slowEffectPrefab = mudSlowEffectPrefab;

		Modifier slowModifier = new Modifier ();
		// Slow is a percentage turned into a speed multiplier: Slow 30 gives 1 - 0.3 = 0.7, so
		// move speed drops to 70%.
		slowModifier.amount = 1.0f - data.Slow / 100f;
		slowModifier.subsequentStackAmount = 1.0f - data.SlowStack / 100f;
		slowModifier.type = Modifier.ModifierType.Multiplicative;

		mudthrowerEffect.AddModifier (StatID.MoveSpeed, slowModifier);
		effecController.AddEffect (mudthrowerEffect);


		mudthrowerEffect.PlayEffect (true);
	}
}
