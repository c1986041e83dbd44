using UnityEngine;

/// <summary>
/// LevelBuilderAssetMenu: the scrollable grid of a collection's asset thumbnails; tapping one
/// places it on the map.
/// </summary>
public static class LevelBuilderAssetMenuPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderAssetMenu");
		ScrollableController menu = go.AddComponent<ScrollableController>();
		menu.numberOfColumns = 5;
		menu.columnWidth = 150;
		menu.columnPadding = 20;
		menu.rowHeight = 150;
		menu.rowPadding = 20;
		menu.leftPadding = -450;
		menu.topPadding = 300;
		menu.scrollableArea = go.AddComponent<tk2dUIScrollableArea>();
		menu.scrollableArea.contentContainer = global::Build.Object("AssetMenuContent", go);
		return go;
	}
}
