using UnityEngine;

/// <summary>
/// The "wildFire" god ability: sets the monsters within its radius on fire. One that can burn
/// (Burnable, not burning yet) catches fire (FireEffect): it takes the damage each second for the
/// duration and spreads the fire to what it touches; any other is hit once for the damage.
/// </summary>
public class WildFireAbilityController : AreaGodAbilityController
{
	public override void CastAbility(Vector3 location, GodAbilityUpgrade abilityData)
	{
		foreach (GameObject monster in MonsterArea.Around(location, abilityData.Radius))
		{
			Burnable burnable = monster.GetComponent<Burnable>();
			if (burnable == null || burnable.CurrentState != Burnable.State.Normal)
			{
				MonsterArea.Hit(monster, abilityData.Damage);
				continue;
			}

			FireEffect fire = monster.AddComponent<FireEffect>();
			fire.damage = abilityData.Damage;
			fire.detectTags = burnable.detectTags;
			fire.fireSpread = burnable.fireSpread;
			fire.Duration = abilityData.Duration;
			monster.GetComponent<EffectsController>().AddEffect(fire);
			fire.PlayEffect(1f);
		}

		Announce(location, abilityData);
	}
}
