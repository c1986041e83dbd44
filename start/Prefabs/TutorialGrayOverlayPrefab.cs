using UnityEngine;

/// <summary>
/// TutorialGrayOverlay: the gray over the level while the welcome popup shows.
/// </summary>
public static class TutorialGrayOverlayPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("TutorialGrayOverlay", null, "gray_overlay").gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.transform.localScale = new Vector3(1024, 768, 1);
		return root;
	}
}
