// Stand-in for tk2dUIManager: reads the touches each frame and presses, moves and releases the tk2dUIItem under each finger, hit through the cameras.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	private static tk2dUIManager instance;

	public event Action OnInputUpdate;

	private readonly Dictionary<int, tk2dUIItem> pressed = new Dictionary<int, tk2dUIItem>();

	public static tk2dUIManager Instance
	{
		get
		{
			EnsureExists();
			return instance;
		}
	}

	public static tk2dUIManager Instance__NoCreate
	{
		get { return instance; }
	}

	internal static void EnsureExists()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager;
			if (instance == null)
			{
				instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			}
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>
	/// The camera that draws the control's layer, the topmost first; the main camera if none does.
	/// </summary>
	public Camera GetUICameraForControl(GameObject control)
	{
		foreach (Camera camera in Camera.allCameras.OrderByDescending(c => c.depth))
		{
			if ((camera.cullingMask & (1 << control.layer)) != 0)
			{
				return camera;
			}
		}
		return Camera.main;
	}

	private void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			HandleTouch(new tk2dUITouch(touch));
		}
		if (OnInputUpdate != null)
		{
			OnInputUpdate();
		}
	}

	private void HandleTouch(tk2dUITouch touch)
	{
		tk2dUIItem item;
		pressed.TryGetValue(touch.fingerId, out item);
		if (touch.phase == TouchPhase.Began)
		{
			tk2dUIItem hit = HitItem(touch.position);
			if (hit != null && hit.CanPress)
			{
				pressed[touch.fingerId] = hit;
				hit.Press(touch);
			}
			return;
		}
		if (item == null)
		{
			pressed.Remove(touch.fingerId);
			return;
		}
		item.UpdateTouch(touch);
		bool over = HitItem(touch.position) == item;
		if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
		{
			if (!over)
			{
				item.Exit();
			}
			return;
		}
		pressed.Remove(touch.fingerId);
		if (touch.phase == TouchPhase.Canceled || !over)
		{
			item.Exit();
		}
		item.Release();
	}

	/// <summary>
	/// The item whose collider is first under the screen point, through the topmost camera that hits anything.
	/// </summary>
	private static tk2dUIItem HitItem(Vector2 position)
	{
		foreach (Camera camera in Camera.allCameras.OrderByDescending(c => c.depth))
		{
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(new Vector3(position.x, position.y, 0)), out hit, Mathf.Infinity, camera.cullingMask))
			{
				return hit.collider.GetComponent<tk2dUIItem>();
			}
		}
		return null;
	}
}
