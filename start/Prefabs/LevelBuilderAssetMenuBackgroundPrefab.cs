using UnityEngine;

/// <summary>
/// LevelBuilderAssetMenuBackground: the backdrop of the asset thumbnails.
/// </summary>
public static class LevelBuilderAssetMenuBackgroundPrefab
{
	public static GameObject Build()
	{
		GameObject go = global::Build.Object("LevelBuilderAssetMenuBackground");
		go.layer = LayerMask.NameToLayer("UIElements");
		go.AddComponent<tk2dSprite>().SetSprite("asset_menu_background");
		return go;
	}
}
