/*
 * Applies a WarriorUpgrade to a unit. It copies the upgrade's base damage, speed and attack time
 * into stats, then replaces the ground-damage multiplier effect. The effect is tracked by key, so
 * each upgrade removes and destroys the earlier one before adding its own, and repeated upgrades
 * replace the multiplier rather than stack it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitUpgrades : MonoBehaviour {
    public Stats stats;

    private Dictionary<string, Effect> activeStatEffects;

    const string GROUND_DAMAGE_MULTIPLIER = "AttackDamageGround";
    const string ATTACK_DAMAGE_FLYING = "AttackDamageFlying";

    public void Upgrade(WarriorUpgrade upgrade) {
        UpdateStats(upgrade);
    }

    private void Awake() {
        activeStatEffects = new Dictionary<string, Effect>();
    }

    private void UpdateStats(WarriorUpgrade upgrade) {
        stats.DamageLow = upgrade.AttackDamage.Min;
        stats.DamageHigh = upgrade.AttackDamage.Max;
        stats.MovementSpeed = upgrade.MoveSpeed;
        stats.BaseAttackTime = upgrade.BaseAttackTime;

        // Expects an EffectsController on the same object; activeStatEffects must already exist,
        // so upgrades must come after Awake.
        EffectsController effectsController = GetComponent<EffectsController>();

        // Multiplier upgrades
        if (activeStatEffects.ContainsKey(GROUND_DAMAGE_MULTIPLIER)) {
            Effect currEffect = activeStatEffects[GROUND_DAMAGE_MULTIPLIER];
            effectsController.RemoveEffect(currEffect);
            activeStatEffects.Remove(GROUND_DAMAGE_MULTIPLIER);

            Destroy(currEffect);
        }

        // The same multiplier goes to both min and max attack damage, and applies only where the
        // criteria match monsterGround.
        Effect effect = gameObject.AddComponent<Effect>();
        Modifier modifier = new Modifier();

        // Ground Damage
        modifier.amount = upgrade.GroundDamageMultiplier;
        modifier.type = Modifier.ModifierType.Multiplicative;
        modifier.criteria = MonsterTags.monsterGround;
        effect.AddModifier(StatID.MinAttackDamage, modifier);

        Modifier maxModifier = new Modifier();
        maxModifier.amount = upgrade.GroundDamageMultiplier;
        maxModifier.type = Modifier.ModifierType.Multiplicative;
        maxModifier.criteria = MonsterTags.monsterGround;
        effect.AddModifier(StatID.MaxAttackDamage, maxModifier);

        effect.PlayEffect(false);
        effectsController.AddEffect(effect);
        activeStatEffects.Add(GROUND_DAMAGE_MULTIPLIER, effect);
    }
}
