using UnityEngine;

/// <summary>
/// NewMonsterManager: the first time a monster kind enters combat, shows its alert, whose tap
/// opens the monster's stats popup (GameController's NewMonsterManagerPrefab).
/// </summary>
public static class NewMonsterManagerPrefab
{
	public static GameObject Build()
	{
		NewMonsterManager manager = global::Build.Object<NewMonsterManager>("NewMonsterManager");
		manager.newMonsterAlertPrefab = global::Build.Asset<GameObject>("NewMonsterAlert");
		manager.newMonsterStatsPopUpPrefab = global::Build.Asset<GameObject>("NewMonsterStatsPopup");
		manager.gameObject.AddComponent<NewMonsterDescriptionSpawner>();
		return manager.gameObject;
	}
}
