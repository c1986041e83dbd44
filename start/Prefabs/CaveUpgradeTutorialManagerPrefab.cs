using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CaveUpgradeTutorialManager (GameController's CaveUpgradeTutorialManagerPrefab): the alerts for
/// the cave upgrade levels 2 and 3, the two flower alerts of the first upgrade's walkthrough, and
/// the loot dropper that always drops its free flowers and no pebbles.
/// </summary>
public static class CaveUpgradeTutorialManagerPrefab
{
	public static readonly string[] FlowerAlerts = { "CaveUpgradeFlowerAlert1", "CaveUpgradeFlowerAlert2" };

	public static GameObject Build()
	{
		GameObject root = global::Build.Object("CaveUpgradeTutorialManager");
		LootDropper dropper = root.AddComponent<LootDropper>();
		dropper.forcedFlowerDrop = true;
		dropper.disablePebbleDrop = true;
		CaveUpgradeTutorialManager manager = root.AddComponent<CaveUpgradeTutorialManager>();
		manager.AlertDetails = new List<CaveUpgradeAlertDetail>
		{
			Alert(2, "Level 2 caves", "Dance by a cave and it grows to level 2: stronger cavemen!"),
			Alert(3, "Level 3 caves", "Keep dancing: caves now grow to level 3!"),
		};
		manager.flowerUpgradePrefabNames = new List<string>(FlowerAlerts);
		return root;
	}

	private static CaveUpgradeAlertDetail Alert(int upgradeId, string header, string description)
	{
		return new CaveUpgradeAlertDetail { UpgradeId = upgradeId, Title = "Cave upgrade!", Header = header, Description = description, IllustrationName = CaveUpgradeAlertPopupPrefab.Illustration + upgradeId };
	}
}
