using UnityEngine;

/// <summary>
/// OutOfScreenArrow: at the screen's edge, points to a monster near the altar while both are off
/// screen (OutOfScreenMonsterHandler's arrowPrefab).
/// </summary>
public static class OutOfScreenArrowPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("OutOfScreenArrow", null, "monster_arrow").gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.AddComponent<OutOfScreenArrowController>();
		return root;
	}
}
