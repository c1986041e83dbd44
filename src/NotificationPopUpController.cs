/*
 * Fades a notification pop-up's background sprite and text to transparent black, either at once or
 * step by step in a coroutine, and then passes the pop-up's GameObject to OnFadeOutComplete.
 * OnDisable stops a running fade, so a stopped fade never reaches the callback.
 */
using UnityEngine;
using System.Collections;

public class NotificationPopUpController : MonoBehaviour 
{

	public tk2dSprite backGround;
	public tk2dTextMesh notificationText;
	public System.Action<GameObject> OnFadeOutComplete;
	private IEnumerator fadeRoutine;

	public void FadeOut(bool instantFade = true)
	{
		if (instantFade)
		{
			Color color = new Color(0f, 0f, 0f);
			color.a = 0;
			backGround.color = color;
			notificationText.color = color;
			
			if (OnFadeOutComplete != null)
			{
				OnFadeOutComplete(this.gameObject);
			}
		}
		else
		{
			fadeRoutine = coFade();
			StartCoroutine(fadeRoutine);
		}
	}

	public void ChangeNotificationText(string text)
	{
		notificationText.text = text;
		notificationText.Commit();
	}

	private void OnDisable()
	{
		if (fadeRoutine != null)
		{
			StopCoroutine(fadeRoutine);
			fadeRoutine = null;
		}
	}

	private IEnumerator coFade()
	{
		while (backGround.color.a > 0f)
		{
			Color bColor = backGround.color;
				
			// Alpha is read back from the background each step and drops 0.05 per yield, so a fade
			// from 1 takes about 20 steps. The text copies the background's whole colour, RGB
			// included.
			bColor.a -= 0.05f;

			backGround.color = bColor;
			notificationText.color = bColor;
			
			yield return new WaitForSeconds(0);
		}


		if (OnFadeOutComplete != null)
		{
			OnFadeOutComplete(this.gameObject);
		}
			
		yield return null;
	}
}
