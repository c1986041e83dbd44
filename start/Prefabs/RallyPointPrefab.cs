using UnityEngine;

/// <summary>
/// RallyPoint (UnitRallyHandler.rallyPrefab): a cave's rally marker; its formation slots are made
/// as children. A ranged cave's warriors don't walk (speed 0), so its marker stands where they
/// spawn and lays every slot on itself.
/// </summary>
public static class RallyPointPrefab
{
	public static GameObject Build(string name, bool spread)
	{
		RallyPoint rally = global::Build.Object<RallyPoint>(name);
		global::Build.Sprite("RallyFlag", rally.gameObject, "rally_flag");
		if (!spread)
		{
			rally.formationSpacing = 0;
			rally.randomOffset = 0;
		}
		return rally.gameObject;
	}
}
