using UnityEngine;

/// <summary>
/// NewMonsterAlert: the new monster's icon at the screen's side; a tap opens its stats popup
/// (NewMonsterManager's newMonsterAlertPrefab).
/// </summary>
public static class NewMonsterAlertPrefab
{
	public static GameObject Build()
	{
		NewMonsterAlert alert = global::Build.Object<NewMonsterAlert>("NewMonsterAlert");
		GameObject root = alert.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.AddComponent<AudioSource>().clip = global::Build.Asset<AudioClip>("new_monster_alert");
		alert.button = global::Build.Button("NewMonsterAlertButton", root, Vector3.zero);
		alert.iconButton = alert.button.gameObject;
		alert.iconSpriteHolder = global::Build.Sprite("NewMonsterIcon", alert.iconButton, "alert_none").gameObject;
		root.transform.localPosition = new Vector3(440, 150, 0);
		return root;
	}
}
