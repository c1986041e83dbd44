// Stand-in for tk2dUIItem: a pressable UI item; a press and release over it raise down, up, click and release, as events and as messages to sendMessageTarget.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	private bool isPressed;
	private tk2dUITouch touch;

	/// <summary>
	/// The real time before which the item takes no press (tk2dUIItemDelay sets it).
	/// </summary>
	internal float blockedUntil;

	public bool IsPressed
	{
		get { return isPressed; }
	}

	/// <summary>
	/// The touch pressing the item, or the last one that did.
	/// </summary>
	public tk2dUITouch Touch
	{
		get { return touch; }
	}

	private void OnEnable()
	{
		// The manager reads the touches for the items; it is made when the first item shows.
		tk2dUIManager.EnsureExists();
	}

	/// <summary>
	/// Whether a finger could press the item now.
	/// </summary>
	internal bool CanPress
	{
		get { return enabled && gameObject.activeInHierarchy && Time.realtimeSinceStartup >= blockedUntil; }
	}

	/// <summary>
	/// A finger's tap on the item: press, then release over it. Does nothing when the item is
	/// disabled, hidden or held off by its delay, as a finger couldn't press it; true when it tapped.
	/// </summary>
	public bool SimulateTap()
	{
		if (!CanPress)
		{
			return false;
		}
		Vector2 position = Vector2.zero;
		Camera camera = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
		if (camera != null)
		{
			Vector3 screen = camera.WorldToScreenPoint(transform.position);
			position = new Vector2(screen.x, screen.y);
		}
		Press(new tk2dUITouch(TouchPhase.Began, 0, position));
		touch.phase = TouchPhase.Ended;
		Release();
		return true;
	}

	internal void Press(tk2dUITouch pressingTouch)
	{
		touch = pressingTouch;
		isPressed = true;
		if (OnDown != null)
		{
			OnDown();
		}
		if (OnDownUIItem != null)
		{
			OnDownUIItem(this);
		}
		DoSendMessage(SendMessageOnDownMethodName);
	}

	internal void UpdateTouch(tk2dUITouch movedTouch)
	{
		touch = movedTouch;
	}

	/// <summary>
	/// The finger slid off the item while pressing it: up, without a click.
	/// </summary>
	internal void Exit()
	{
		if (isPressed)
		{
			isPressed = false;
			RaiseUp();
		}
	}

	/// <summary>
	/// The finger lifted: up and click if it still pressed the item, then release.
	/// </summary>
	internal void Release()
	{
		if (isPressed)
		{
			isPressed = false;
			RaiseUp();
			if (OnClick != null)
			{
				OnClick();
			}
			if (OnClickUIItem != null)
			{
				OnClickUIItem(this);
			}
			DoSendMessage(SendMessageOnClickMethodName);
		}
		if (OnRelease != null)
		{
			OnRelease();
		}
		if (OnReleaseUIItem != null)
		{
			OnReleaseUIItem(this);
		}
		DoSendMessage(SendMessageOnReleaseMethodName);
	}

	private void RaiseUp()
	{
		if (OnUp != null)
		{
			OnUp();
		}
		if (OnUpUIItem != null)
		{
			OnUpUIItem(this);
		}
		DoSendMessage(SendMessageOnUpMethodName);
	}

	private void DoSendMessage(string methodName)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
		}
	}
}
