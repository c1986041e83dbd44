using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CaveUpgradeFlowerAlert1 and 2 (loaded by name by CaveUpgradeTutorialManager): a box beside the
/// upgrading cave with its text, an arrow to the cave for each of the four sides the box may take,
/// and a button that moves on.
/// </summary>
public static class CaveUpgradeFlowerAlertPrefab
{
	public static GameObject Build(string name, string text, string button)
	{
		CaveUpgradeFlowerAlertController alert = global::Build.Object<CaveUpgradeFlowerAlertController>(name);
		GameObject root = alert.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		alert.Background = global::Build.Object<tk2dClippedSprite>("FlowerAlertBox", root);
		alert.Background.SetSprite("flower_alert_box");
		alert.Arrow = global::Build.Object<tk2dClippedSprite>("FlowerAlertArrow", root);
		alert.Arrow.SetSprite("flower_alert_arrow");
		alert.Header = global::Build.Text("FlowerAlertHeader", root, "Flowers!").gameObject;
		alert.Body = global::Build.Text("FlowerAlertText", root, text).gameObject;
		alert.Body.transform.localPosition = new Vector3(0, -40, 0);
		alert.Button = LevelMapRegistry.LabelButton("FlowerAlertButton", root, new Vector3(0, -100, 0), button).gameObject;
		List<ArrowData> arrows = new List<ArrowData>();
		foreach (HorizontalDirection side in new[] { HorizontalDirection.East, HorizontalDirection.West })
		{
			foreach (VerticalDirection end in new[] { VerticalDirection.North, VerticalDirection.South })
			{
				bool east = side == HorizontalDirection.East;
				bool north = end == VerticalDirection.North;
				arrows.Add(new ArrowData { horizontalDirection = side, verticalDirection = end, position = new Vector3(east ? -150 : 150, north ? -120 : 60, 0),
					startAngle = 0, endAngle = north ? (east ? 225 : 315) : (east ? 135 : 45), flipX = !east });
			}
		}
		alert.ArrowDatas = arrows.ToArray();
		return root;
	}
}
