// Stand-in for tk2dCamera: the tk2d cameras of the scene and which one draws a layer.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	private static readonly List<tk2dCamera> allCameras = new List<tk2dCamera>();

	private void OnEnable()
	{
		if (!allCameras.Contains(this))
		{
			allCameras.Add(this);
		}
	}

	private void OnDisable()
	{
		allCameras.Remove(this);
	}

	/// <summary>
	/// The active tk2dCamera whose camera draws the layer, or the first one when none does.
	/// </summary>
	public static tk2dCamera CameraForLayer(int layer)
	{
		allCameras.RemoveAll(c => c == null);
		foreach (tk2dCamera camera in allCameras)
		{
			Camera unityCamera = camera.GetComponent<Camera>();
			if (unityCamera != null && (unityCamera.cullingMask & (1 << layer)) != 0)
			{
				return camera;
			}
		}
		return allCameras.Count > 0 ? allCameras[0] : null;
	}
}
