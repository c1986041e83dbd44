/*
 * Lists god abilities in a popup that pauses the game in Start. The button resumes the game and
 * starts an iTween value from 1 to 0 over animationDuration, passing each value to
 * UpdateSpritesAlpha to fade the background, header, overlay, button and item texts. Partway
 * through the fade, MoveGodAbilityIcons plays the attached Animation. OnIconsDoneMoving and
 * OnAnimationComplete forward to the two public actions; the latter also hides each item icon and
 * destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialGodAbilityPopupController : MonoBehaviour
{
	public GameObject background;
	public GameObject header;
	public GameObject grayOverlay;

	public float animationDuration = 1;
	
	public List<GameObject> godAbilityItems = new List<GameObject>();
	
	/// <summary>
	/// Filled in Awake in the same order as godAbilityItems.
	/// </summary>
	private List<TutorialGodAbilityItem> tutorialGodAbilityItems = new List<TutorialGodAbilityItem>();
	
	public tk2dTextMesh letsRockButtonText;
	public tk2dSprite letsRockButtonBackground;
	public tk2dUIItem letsRockButton;

	private tk2dSprite backgroundSprite;
	private tk2dTextMesh headerText;
	private tk2dSprite grayOverlaySprite;

	private Animation animationController;

	public Action OnTutorialGodAbilityIconsReachedDestination;
	public Action OnTutorialGodAbilityAnimationComplete;

	void Awake()
	{
		headerText = header.GetComponent<tk2dTextMesh>();
		grayOverlaySprite = grayOverlay.GetComponent<tk2dSprite>();
		animationController = GetComponent<Animation>();

		foreach (GameObject go in godAbilityItems)
		{
			tutorialGodAbilityItems.Add(go.GetComponent<TutorialGodAbilityItem>());
		}

		letsRockButton.OnClick += OnLetsRockButtonPressed;
	}
	
	void Start()
	{
		GameHandler.Instance.PauseHandler.Pause(gameObject, false, false, true);
	}

	void FadePopup()
	{
		var fromVal = 1f;
		var toVal = 0f;

		Hashtable hash = new Hashtable();
		hash.Add("from", fromVal);
		hash.Add("to", toVal);
		hash.Add("time", animationDuration);
		// iTween calls these handlers by name on this gameObject, so renaming UpdateSpritesAlpha
		// or OnComplete stops them being called without a compile error.
		hash.Add("onupdate", "UpdateSpritesAlpha");
		hash.Add("looptype", iTween.LoopType.none);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncomplete", "OnComplete");
		iTween.ValueTo(gameObject, hash);

		// With the default duration of 1 second, the icons start moving at 0.65 seconds, when the
		// linear fade is at an alpha of about 0.35.
		Invoke("MoveGodAbilityIcons", animationDuration * 0.65f);
	}

	Color ChangeAlphaFromColor(Color color, float alphaValue)
	{
	color.a = alphaValue;
	return color;
}

void MoveGodAbilityIcons()
	{
	animationController.Play();
}

void OnLetsRockButtonPressed()
{
	// The game resumes at the press, before the fade runs, not after it.
	GameHandler.Instance.PauseHandler.Resume(gameObject);
	FadePopup();
}
	
	void UpdateSpritesAlpha(float alpha)
	{
		background.ChangeTransparencyRecursively(alpha);

		// The header and overlay are null-checked because Awake may find no component on them; the
		// button parts are used directly.
		if (headerText != null)
			headerText.color = ChangeAlphaFromColor(headerText.color, alpha);

		if (grayOverlaySprite != null)
			grayOverlaySprite.color = ChangeAlphaFromColor(grayOverlaySprite.color, alpha);

		var textColor = letsRockButtonText.color;
		textColor.a = alpha;
		letsRockButtonText.color = textColor;

		var buttonColor = letsRockButtonBackground.color;
		buttonColor.a = alpha;
		letsRockButtonBackground.color = buttonColor;

		foreach (TutorialGodAbilityItem item in tutorialGodAbilityItems)
		{
			item.ChangeAlpha(alpha);
		}
	}
	
	void OnComplete()
	{
	}

	void OnIconsDoneMoving()
	{
		if (OnTutorialGodAbilityIconsReachedDestination != null)
			OnTutorialGodAbilityIconsReachedDestination();
	}

	void OnAnimationComplete()
	{
		// Icons are hidden and listeners notified before the popup object is destroyed.
		foreach (TutorialGodAbilityItem item in tutorialGodAbilityItems)
		{
			item.iconGO.SetActive(false);
		}

		if (OnTutorialGodAbilityAnimationComplete != null)
			OnTutorialGodAbilityAnimationComplete();

		Destroy(gameObject);
	}
}
