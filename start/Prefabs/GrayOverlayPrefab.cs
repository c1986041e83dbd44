using UnityEngine;

/// <summary>
/// GrayOverlay: the gray over the screen that takes its touches: behind a popup (the UI camera's
/// GrayOutCameraController fades it) and while a networked game waits for every player to load.
/// </summary>
public static class GrayOverlayPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("GrayOverlay", null, "gray_overlay").gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		root.transform.localScale = new Vector3(1024, 768, 1);
		root.AddComponent<BoxCollider>();
		GrayOverlayController overlay = root.AddComponent<GrayOverlayController>();
		overlay.sprite = root.GetComponent<tk2dSprite>();
		overlay.fadeInOutAnimation = root.AddComponent<Animation>();
		return root;
	}
}
