using UnityEngine;

/// <summary>
/// LevelBuilderFoodAltar: the food altar as the editor places it.
/// </summary>
public static class LevelBuilderFoodAltarPrefab
{
	public static GameObject Build()
	{
		GameObject go = global::Build.Object("LevelBuilderFoodAltar");
		go.AddComponent<tk2dSprite>().SetSprite("food_altar");
		go.AddComponent<BoxCollider>().size = new Vector3(120, 120, 1);
		return go;
	}
}
