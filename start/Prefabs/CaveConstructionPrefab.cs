using UnityEngine;

/// <summary>
/// CaveConstruction (CaveConstructionManager.constructionPrefab): the building site shown while a
/// cave goes up, its progress bar filling until the cave takes its place.
/// </summary>
public static class CaveConstructionPrefab
{
	public static GameObject Build()
	{
		CaveConstructionController site = global::Build.Object<CaveConstructionController>("CaveConstruction");
		GameObject root = site.gameObject;
		site.constructionRock = global::Build.Sprite("ConstructionRock", root, "construction_rock").gameObject;

		ConstructionProgressController progress = global::Build.Object<ConstructionProgressController>("ConstructionProgressbar", root);
		progress.progressbarBGHolder = global::Build.Sprite("ProgressBack", progress.gameObject, "construction_progress_back").gameObject;
		tk2dClippedSprite fill = global::Build.Object<tk2dClippedSprite>("ProgressFill", progress.gameObject);
		fill.SetSprite("construction_progress_fill");
		fill.clipTopRight = new Vector2(0, 1);
		progress.progressbarFillHolder = fill.gameObject;
		progress.transform.localPosition = new Vector3(0, 50, 0);
		site.constructionProgressbar = progress.gameObject;
		return root;
	}
}
