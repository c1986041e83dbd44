using UnityEngine;

/// <summary>
/// A god ability cast on a spot of the map: once its button is selected, the next tap on the map
/// (not on the HUD, nor on an object whose tag the GodAbilityManager restricts) casts it there with
/// the data of its upgrade level, starts its cooldown and deselects the button. Online the cast
/// goes through OnGodAbilityCast (NetworkGodAbilityController), which casts it for every player.
/// Each kind's CastAbility acts on the spot and broadcasts EventGodAbilityCast (Announce).
/// </summary>
public abstract class AreaGodAbilityController : GodAbilityController
{
	protected override void OnInputBegan(Vector3 screenPosition)
	{
		if (!isReady || !canCast || blockTouch || MonsterArea.IsOnHUD(screenPosition) || GodAbilityManager.IsObjectTagFromListHit(screenPosition))
		{
			return;
		}

		GodAbilityUpgrade abilityData = GetAbilityData();
		Vector3 location = Camera.main.ScreenToWorldPoint(screenPosition);
		location.z = 0f;
		isReady = false;

		if (OnGodAbilityCast != null)
		{
			OnGodAbilityCast(godAbilityKey, location, abilityData);
		}
		else
		{
			CastAbility(location, abilityData);
		}

		StartCooldown(abilityData.Cooldown);
		buttonController.Selected = false;
	}

	protected void Announce(Vector3 location, GodAbilityUpgrade abilityData)
	{
		Messenger<string, Vector3, GodAbilityUpgrade>.Broadcast("EventGodAbilityCast", godAbilityKey, location, abilityData, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
