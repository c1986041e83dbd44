using UnityEngine;

// Helpers on a GameObject that act on it and everything below it (inactive children too).
public static class GameObjectExtensions
{
	public static void ChangeLayerRecursively(this GameObject go, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		if (layer < 0)
		{
			return;
		}
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layer;
		}
	}

	public static void ChangeSortingLayerRecursively(this GameObject go, string sortingLayerName)
	{
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingLayerName = sortingLayerName;
		}
	}

	public static void ChangeSortingOrderRecursively(this GameObject go, int sortingOrder)
	{
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingOrder = sortingOrder;
		}
	}

	// Sets the alpha of every sprite and text.
	public static void ChangeTransparencyRecursively(this GameObject go, float alpha)
	{
		foreach (tk2dBaseSprite sprite in go.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
		foreach (tk2dTextMesh text in go.GetComponentsInChildren<tk2dTextMesh>(true))
		{
			Color color = text.color;
			color.a = alpha;
			text.color = color;
		}
	}

	// Switches off the renderers and, with colliders, the colliders, so the object is neither seen
	// nor touched while it stays active.
	public static void HideRecursively(this GameObject go, bool renderers, bool colliders = true)
	{
		SetShown(go, false, renderers, colliders);
	}

	public static void ShowRecursively(this GameObject go, bool renderers, bool colliders = true)
	{
		SetShown(go, true, renderers, colliders);
	}

	// The first object below go (at any depth) with that name, or null.
	public static GameObject FindChildWithName(this GameObject go, string name)
	{
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			if (child != go.transform && child.name == name)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	private static void SetShown(GameObject go, bool shown, bool renderers, bool colliders)
	{
		if (renderers)
		{
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = shown;
			}
		}
		if (colliders)
		{
			foreach (Collider collider in go.GetComponentsInChildren<Collider>(true))
			{
				collider.enabled = shown;
			}
		}
	}
}
