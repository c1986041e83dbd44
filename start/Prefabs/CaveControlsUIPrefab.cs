using UnityEngine;

/// <summary>
/// CaveControlsUI (CaveController.caveControlsUIPrefab): the controls over a built cave, drawn in
/// the world in front of it: hold Upgrade or Sell until the circle fills (each shows its price), tap
/// Rally to place the rally point. The tutorial finds SellButton by name.
/// </summary>
public static class CaveControlsUIPrefab
{
	public static GameObject Build()
	{
		CaveControlsUIController controls = global::Build.Object<CaveControlsUIController>("CaveControlsUI");
		GameObject root = controls.gameObject;
		controls.upgradeButton = Button("UpgradeButton", root, new Vector3(-55, 30, 0), "cave_upgrade", true);
		controls.sellButton = Button("SellButton", root, new Vector3(55, 30, 0), "cave_sell", true);
		controls.rallyButton = Button("RallyButton", root, new Vector3(0, -45, 0), "cave_rally", false);
		return root;
	}

	private static CaveControlsButtonController Button(string name, GameObject root, Vector3 position, string iconName, bool priced)
	{
		CaveControlsButtonController control = global::Build.Object<CaveControlsButtonController>(name, root);
		GameObject go = control.gameObject;
		if (name == "SellButton")
		{
			go.AddComponent<SphereCollider>().radius = 45;
		}
		else
		{
			go.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		}
		control.button = go.AddComponent<tk2dUIItem>();
		control.icon = global::Build.Sprite(name.Replace("Button", "Icon"), go, iconName);
		if (priced)
		{
			control.priceText = global::Build.Text(name.Replace("Button", "Price"), go, "");
			control.priceText.transform.localPosition = new Vector3(8, -35, 0);
			control.priceIcon = global::Build.Sprite(name.Replace("Button", "PriceIcon"), go, control.pebbleIconName);
			control.priceIcon.transform.localPosition = new Vector3(-18, -35, 0);
			control.progressController = go.AddComponent<CaveUICircularProgressController>();
			control.progressController.progressFill = global::Build.Object<tk2dClippedSprite>("ProgressFill", go);
			control.progressController.progressFill.SetSprite("cave_progress_fill");
		}
		// Placed last: a child keeps its world position when parented, as in Unity.
		go.transform.localPosition = position;
		return control;
	}
}
