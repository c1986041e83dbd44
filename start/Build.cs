using System;
using UnityEngine;

/// <summary>
/// Small helpers the scene and prefab builders share.
/// </summary>
public static class Build
{
	public static GameObject Object(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T Object<T>(string name, GameObject parent = null) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// The scene's cameras: the main camera and the UI camera that draws the UIElements layer, with
	/// the gray it puts behind popups.
	/// </summary>
	public static void Cameras()
	{
		GameObject main = Object("Main Camera");
		main.tag = "MainCamera";
		Camera camera = main.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 384;
		camera.cullingMask = ~(1 << LayerMask.NameToLayer("UIElements"));
		main.AddComponent<tk2dCamera>();
		main.transform.position = new Vector3(0, 0, -10);

		GameObject ui = Object("UICamera");
		ui.tag = "UICamera";
		Camera uiCamera = ui.AddComponent<Camera>();
		uiCamera.orthographic = true;
		uiCamera.orthographicSize = 384;
		uiCamera.cullingMask = 1 << LayerMask.NameToLayer("UIElements");
		uiCamera.depth = 1;
		ui.AddComponent<tk2dCamera>();
		ui.transform.position = new Vector3(0, 0, -10);

		// The gray behind popups: over the HUD, under the popups (z -6 and nearer).
		GrayOutCameraController grayOut = ui.AddComponent<GrayOutCameraController>();
		grayOut.grayOverlay = GrayOverlayPrefab.Build().GetComponent<GrayOverlayController>();
		grayOut.grayOverlay.transform.parent = ui.transform;
		grayOut.grayOverlay.transform.localPosition = new Vector3(0, 0, 5);
		grayOut.grayOverlay.gameObject.SetActive(false);
	}

	/// <summary>
	/// A tappable UI button: a box collider and a tk2dUIItem on the UIElements layer.
	/// </summary>
	public static tk2dUIItem Button(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Object(name, parent);
		go.layer = LayerMask.NameToLayer("UIElements");
		go.transform.localPosition = localPosition;
		go.AddComponent<BoxCollider>().size = new Vector3(100, 60, 1);
		return go.AddComponent<tk2dUIItem>();
	}

	public static tk2dSprite Sprite(string name, GameObject parent, string spriteName)
	{
		tk2dSprite sprite = Object<tk2dSprite>(name, parent);
		sprite.SetSprite(spriteName);
		return sprite;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, string text)
	{
		tk2dTextMesh mesh = Object<tk2dTextMesh>(name, parent);
		mesh.text = text;
		return mesh;
	}

	public static T Asset<T>(string name) where T : UnityEngine.Object
	{
		return Resources.Load<T>(name);
	}
}
