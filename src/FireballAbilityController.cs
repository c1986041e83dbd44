using UnityEngine;

/// <summary>
/// The "fireball" god ability: hits every monster within its radius for its damage, and sets them
/// burning (FireDOT) for its duration, the burn dealing as much again over that time.
/// </summary>
public class FireballAbilityController : AreaGodAbilityController
{
	public override void CastAbility(Vector3 location, GodAbilityUpgrade abilityData)
	{
		foreach (GameObject monster in MonsterArea.Around(location, abilityData.Radius))
		{
			MonsterArea.Hit(monster, abilityData.Damage);
			if (abilityData.Duration > 0f)
			{
				FireDOT burn = monster.AddComponent<FireDOT>();
				burn.damage = abilityData.Damage / abilityData.Duration;
				burn.Duration = abilityData.Duration;
				burn.PlayEffect(1f);
			}
		}

		Announce(location, abilityData);
	}
}
