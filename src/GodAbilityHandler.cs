/*
 * Keeps the player's saved god ability levels in step with the config. On Start, each configured
 * ability that has no saved level gets level 0, and the save is written. It also reads and updates
 * levels by ability key.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class GodAbilityHandler : MonoBehaviour {
	public UserSaveData user;
	public CavemanConfigXML config;

	void Start() {
		UpdateSavedGodAbilityUpgrades();
	}

	public void UpdateSavedGodAbilityUpgrades() {
		if (config == null) {
			return;
		}

		GodAbility[] abilities = config.GodAbilities;
		foreach (GodAbility ability in abilities) {
			if (!user.HasSavedGodAbilityUpgradeLevel(ability.Id)) {
				user.UpdateGodAbilityUpgradeLevel(ability.Id, 0);
			}
		}

		user.Save();
	}

	public List<GAUpgradeLevel> GetAllGodAbilityLevel() {
		return user.GodAbilityUpgradeLevel;
	}

	public GAUpgradeLevel GetGodAbilityLevel(string abilityKey) {
		IEnumerable<GAUpgradeLevel> q = from upgrade in user.GodAbilityUpgradeLevel
				where upgrade.abilityKey.Equals(abilityKey)
				select upgrade;

		// The first match wins if a key appears twice; an unknown key returns null.
		if (q.Count() > 0) {
			return q.First();
		}

		return null;
	}

	public void SetGodAbilityLevel(string abilityKey, int level) {
		user.UpdateGodAbilityUpgradeLevel(abilityKey, level);
		user.Save();
	}
}
