using UnityEngine;

/// <summary>
/// GrayOverlay: the gray over the level while a networked game waits for every player to load.
/// </summary>
public static class GrayOverlayPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("GrayOverlay", null, "gray_overlay").gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.transform.localScale = new Vector3(1024, 768, 1);
		return root;
	}
}
