/*
 * Computes a stat's current value from the base Stats or Health values plus the modifiers of
 * effects in the EffectsController, then applies caps. RequireComponent ensures the three
 * components exist alongside it, and Awake caches them.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (EffectsController))]
[RequireComponent (typeof (Stats))]
[RequireComponent (typeof (Health))]
public class EffectiveStatsHandler : MonoBehaviour {
    private Stats stats;
    private EffectsController effectsHandler;
    private Health health;

    void Awake () {	
        stats = GetComponent<Stats> ();
        effectsHandler = GetComponent<EffectsController> ();
        health = GetComponent<Health> ();
    }

    void Start () {	
    }

    public float GetCurrentStatValue (StatID statID, string criteria) {
        float currentValue = GetRawStatValue (statID);

        //Filter only those with matching ids
        List<Effect> matchingModEffects = effectsHandler.Effects.FindAll (item => item.HasStatID (statID) == true);

        //sort descending 
        if (matchingModEffects.Count > 0) {
            // Effects are ordered by modifier amount, highest first, whatever the modifier type.
            matchingModEffects.Sort (delegate(Effect x, Effect y) {
                return y.Modifiers [statID].amount.CompareTo (x.Modifiers [statID].amount);
            });

            // Move speed applies the full amount only for the strongest effect, then each other
            // effect's subsequentStackAmount. Example: base 4 with multiplicative amounts 1.5 and
            // 1.2, the second having subsequent 1.1, gives 4 × 1.5 = 6, then 6 × 1.1 = 6.6.
            if (statID.Equals (StatID.MoveSpeed) == true) {
                //get the first effecter with the highest amount
                currentValue = matchingModEffects [0].ApplyStatModifier (statID, currentValue, criteria);
                matchingModEffects.RemoveAt (0);

                foreach (Effect eff in matchingModEffects) {
                    currentValue = eff.ApplySubsequentStackStatModifier (statID, currentValue, criteria);
                }
            } else { //loop all those with matching ID
                // Other stats apply every matching modifier's full amount in descending order,
                // which matters when additive and multiplicative modifiers mix.
                foreach (Effect eff in matchingModEffects) {
                    currentValue = eff.ApplyStatModifier (statID, currentValue, criteria);
                }
            }
        }
        currentValue = ApplyCapping(statID, currentValue);
        return currentValue;
    }

    public float GetRawStatValue (StatID statID) {
        switch (statID) {
        case StatID.MinAttackDamage:
            return stats.DamageLow;

        case StatID.MaxAttackDamage:
            return stats.DamageHigh;

        case StatID.MoveSpeed:
            return stats.MovementSpeed;

        case StatID.BaseAttackTime:
            return stats.AttackSpeed;

        case StatID.Defense:
            return stats.Defense;

        case StatID.Hp:
            return health.CurrentHP;
        // Stats without a mapping read as 0.
        default:
            return 0;
        }
    }

    public float ApplyCapping(StatID statID, float statValue) {
        switch (statID) {
            // Only Hp is capped, to the range 0 to MaxHP; other stats pass through unchanged.
            case StatID.Hp: {
                    if (statValue > health.MaxHP) {
                        statValue = health.MaxHP;
                    } else if(statValue < 0) {
                        statValue = 0;
                    }
                break;
            }
        }
        return statValue;
    }
}
