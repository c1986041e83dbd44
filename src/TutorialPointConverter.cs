/*
 * Converts positions between the game camera and the UI camera by going through screen space: it
 * maps to a screen point with one camera and back to world space with the other. A missing camera
 * defaults to Camera.main or to the object tagged "UICamera". If either camera is still missing,
 * the methods return Vector3.zero.
 */
using UnityEngine;

public class TutorialPointConverter
{
	public static Vector3 ConvertToUIPosition(Vector3 point, Camera worldCamera = null, Camera uiCamera = null)
	{
		if (worldCamera == null)
		{
			worldCamera = Camera.main;
		}
		
		if (uiCamera == null)
		{
			var uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
			if (uiCameraObject != null)
			{
				uiCamera = uiCameraObject.GetComponent<Camera>();
			}
		}
		
		if ((worldCamera == null) || (uiCamera == null))
		{
			return Vector3.zero;
		}
		
		// The screen point's z is its distance from worldCamera, and ScreenToWorldPoint reuses it
		// as the depth in front of uiCamera.
		Vector3 screenPos = worldCamera.WorldToScreenPoint(point);
		Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);
		
		return uiPos;
	}
    
	public static Vector3 ConvertToGameScenePosition(Vector3 point, Camera worldCamera = null, Camera uiCamera = null)
	{
		if (worldCamera == null)
		{
			worldCamera = Camera.main;
		}
		
		if (uiCamera == null)
		{
			var uiCameraObject = GameObject.FindGameObjectWithTag("UICamera");
			if (uiCameraObject != null)
			{
				uiCamera = uiCameraObject.GetComponent<Camera>();
			}
		}
		
		if ((worldCamera == null) || (uiCamera == null))
		{
			return Vector3.zero;
		}
		
		// The reverse of ConvertToUIPosition: UI world position to screen, then screen to game
		// world.
		Vector3 screenPos = uiCamera.WorldToScreenPoint(point);
		Vector3 gamePos = worldCamera.ScreenToWorldPoint(screenPos);
		
		return gamePos;
	}
}
