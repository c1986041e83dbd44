using UnityEngine;

/// <summary>
/// LevelBuilderFoodCave{theme}: a theme's food cave as the editor places it; its sprite follows its
/// theme and orientation.
/// </summary>
public static class LevelBuilderFoodCavePrefab
{
	public static GameObject Build(FoodCaveTheme theme)
	{
		GameObject go = global::Build.Object("LevelBuilderFoodCave" + theme);
		FoodCaveController cave = go.AddComponent<FoodCaveController>();
		cave.theme = theme;
		cave.foodCaveSprite = go.AddComponent<tk2dSprite>();
		cave.foodHolderDatas = new FoodHolderData[0];
		go.AddComponent<BoxCollider>().size = new Vector3(150, 150, 1);
		return go;
	}
}
