using UnityEngine;

/// <summary>
/// The "rockSlide" god ability: a boulder falls on the spot and hits every monster within its
/// radius for its damage. Its debris (debrisPrefab, fitted as RockDebris by the map object
/// customization) lies there for debrisLifetime seconds, hurting the monsters that walk through.
/// </summary>
public class RockSlideAbilityController : AreaGodAbilityController
{
	public GameObject debrisPrefab;
	public float debrisLifetime = 8f;

	public override void CastAbility(Vector3 location, GodAbilityUpgrade abilityData)
	{
		foreach (GameObject monster in MonsterArea.Around(location, abilityData.Radius))
		{
			MonsterArea.Hit(monster, abilityData.Damage);
		}

		GameObject debris = (GameObject)Instantiate(debrisPrefab, location, Quaternion.identity);
		mapObjectCustomization.Customize(MapObjectCategory.RockDebris, debris);
		Destroy(debris, debrisLifetime);

		Announce(location, abilityData);
	}
}
