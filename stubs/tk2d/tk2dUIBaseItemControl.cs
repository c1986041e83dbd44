// Stand-in for tk2dUIBaseItemControl: the base of the UI controls, driven by the events of its tk2dUIItem.
using System;
using UnityEngine;

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;

	public static void ChangeGameObjectActiveState(GameObject go, bool isActive)
	{
		if (go != null && go.activeSelf != isActive)
		{
			go.SetActive(isActive);
		}
	}

	public static void ChangeGameObjectActiveStateForAlternateGO(GameObject onGO, GameObject offGO, bool isOn)
	{
		ChangeGameObjectActiveState(onGO, isOn);
		ChangeGameObjectActiveState(offGO, !isOn);
	}

	/// <summary>
	/// The item that drives the control: the one set, else the object's own.
	/// </summary>
	internal tk2dUIItem Item
	{
		get
		{
			if (uiItem == null)
			{
				uiItem = GetComponent<tk2dUIItem>();
			}
			return uiItem;
		}
	}

	protected void DoSendMessage(string methodName, object parameter)
	{
		if (uiItem != null && uiItem.sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			uiItem.sendMessageTarget.SendMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}
	}
}
