using UnityEngine;

/// <summary>
/// LevelBuilderMapButton: a saved map's button in the list; its text is the map's file name.
/// </summary>
public static class LevelBuilderMapButtonPrefab
{
	public static GameObject Build()
	{
		GameObject go = global::Build.Object("LevelBuilderMapButton");
		go.layer = LayerMask.NameToLayer("UIElements");
		go.AddComponent<tk2dTextMesh>();
		go.AddComponent<BoxCollider>().size = new Vector3(300, 36, 1);
		go.AddComponent<tk2dUIItem>();
		return go;
	}
}
