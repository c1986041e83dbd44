using UnityEngine;

/// <summary>
/// Tree_A, Tree_B, Tree_1, Tree_2 (TreeCustomization): a tree standing on a path, whose parts
/// (leaves, trunk, bush) burn apart; its trigger box covers the crown, its Animation shakes it
/// while flying monsters pass through.
/// </summary>
public static class TreePrefab
{
	public static GameObject Build(string name, string leaves, string trunk, params string[] more)
	{
		GameObject root = global::Build.Object(name);
		root.tag = BurnableCustomization.TREE_TAG;
		root.layer = LayerMask.NameToLayer(MapLoader.obstacleLayer);
		BoxCollider crown = root.AddComponent<BoxCollider>();
		crown.isTrigger = true;
		crown.center = new Vector3(0, 40, 0);
		crown.size = new Vector3(60, 80, 100);
		root.AddComponent<Animation>().clip = global::Build.Asset<AnimationClip>("TreeShake");
		// A hosting game sends the tree's burning (NetworkBurnable) through its own view.
		root.AddComponent<NetworkView>();

		global::Build.Sprite(trunk, root, trunk).transform.localPosition = new Vector3(0, 20, 0);
		global::Build.Sprite(leaves, root, leaves).transform.localPosition = new Vector3(0, 60, -0.01f);
		foreach (string part in more)
		{
			float x = part.EndsWith("_sl") ? -25 : part.EndsWith("_sr") ? 25 : 0;
			global::Build.Sprite(part, root, part).transform.localPosition = new Vector3(x, part == "bush" ? 5 : 50, -0.02f);
		}
		return root;
	}
}
