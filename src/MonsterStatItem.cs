/*
 * Fades an optional icon sprite and text label to transparent over one duration, starting a
 * separate coroutine for each one that is assigned so both fade side by side.
 */
using UnityEngine;
using System.Collections;

public class MonsterStatItem : MonoBehaviour 
{
	public tk2dSprite icon;
	public tk2dTextMesh text;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	void FadeOut(float duration)
	{
		if(icon != null) {
			StartCoroutine(BeginSpriteFadeOutAnimation(icon, duration));
		}
		
		if(text != null)
		{
			StartCoroutine(BeginTextFadeOutAnimation(text, duration));
		}
	}
	
	IEnumerator BeginSpriteFadeOutAnimation(tk2dSprite sprite, float duration)
	{
		float fadeTime = duration;
		
		while(duration > 0)
		{
			duration -= Time.deltaTime;

			// Alpha is the fraction of time left, e.g. duration 2 s after a 0.5 s frame gives
			// 0.75; a duration of 0 or less skips the loop, so nothing divides by zero.
			float alphaToSet = duration / fadeTime;
			
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alphaToSet);
			
			yield return null;
		}
	}
	
	IEnumerator BeginTextFadeOutAnimation(tk2dTextMesh text, float duration)
	{
		float fadeTime = duration;
		
		while(duration > 0)
		{
			duration -= Time.deltaTime;

			float alphaToSet = duration / fadeTime;
			
			text.color = new Color(text.color.r, text.color.g, text.color.b, alphaToSet);
			
			yield return null;
		}
	}
}
