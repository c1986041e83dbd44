using UnityEngine;

/// <summary>
/// The "Quake" god ability: the ground shakes at the spot (quakePrefab's QuakeAnimationController
/// plays the map's quake) and its aftershock (QuakeAfterShockEffect) hurts each ground monster
/// within the radius for its damage once a second, for its duration.
/// </summary>
public class QuakeAbilityController : AreaGodAbilityController
{
	public GameObject quakePrefab;

	public override void CastAbility(Vector3 location, GodAbilityUpgrade abilityData)
	{
		GameObject quake = (GameObject)Instantiate(quakePrefab, location, Quaternion.identity);
		quake.GetComponent<QuakeAnimationController>().PlayAnimation(mapType);

		QuakeAfterShockEffect afterShock = quake.GetComponent<QuakeAfterShockEffect>();
		afterShock.damage = abilityData.Damage;
		afterShock.duration = abilityData.Duration;
		afterShock.radius = abilityData.Radius;
		afterShock.PlayEffect();

		Announce(location, abilityData);
	}
}
