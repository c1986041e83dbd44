/*
 * Shows god-ability tutorial popups one at a time from a queue of keys while the game is paused.
 * OpenGodAbilityTutorial appends a key and calls StartTutorial. StartTutorial takes the first
 * queued key and skips it if its PlayerPrefs flag is already 1 or no GAList entry matches it.
 * Otherwise it fills the preview, icon and texts from the entry and the config's GodAbility, then
 * marks the key as seen. The close button either advances to the next queued key or plays the
 * close animation, whose end resumes the game and destroys the object, and OnDestroy then fires
 * OnGodAbilityTutorialsClosed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialGodAbilitiesController : MonoBehaviour
{
	public GameObject toBattleButton;
	public GameObject godAbilityPreview;
	public GameObject godAbilityIcon;
	
	public tk2dTextMesh abilityName;
	public tk2dTextMesh abilityDescription;
	public tk2dTextMesh abilityTip;

	AnimatePopUp popUpAnimationHandler;

	public TutorialGodAbilitiesList[] GAList;
	/// <summary>
	/// Pending keys, taken from index 0 and removed as taken; a key added twice is simply skipped
	/// the second time because its flag is then 1.
	/// </summary>
	private List<string> tutorialsToOpen = new List<string>();
	/// <summary>
	/// True while a popup shows content; StartTutorial returns early then, so keys added meanwhile
	/// wait until the close button is pressed.
	/// </summary>
	private bool isTutorialOpen = false;

	public Action OnGodAbilityTutorialsClosed;
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	void Awake()
	{
		popUpAnimationHandler = GetComponent<AnimatePopUp>();
		popUpAnimationHandler.OnOpenPopUpFinished += OpenPopUpFinished;
		popUpAnimationHandler.OnClosePopUpFinished += ClosePopUpFinished;
	
		tk2dUIItem toBattleButtonItem = toBattleButton.GetComponent<tk2dUIItem>();
		toBattleButtonItem.OnClickUIItem += OnCloseButtonClicked;

	}
	
	void Start()
	{
	}

	void OnDestroy()
	{
		if (OnGodAbilityTutorialsClosed != null)
			OnGodAbilityTutorialsClosed();
	}

	void OpenPopUpFinished()
	{

	}
	
	void ClosePopUpFinished()
	{
		GameHandler.Instance.PauseHandler.Resume(gameObject);
		Destroy(gameObject);
	}
	void Update()
	{
	}

	void OnCloseButtonClicked(tk2dUIItem item)
	{
		// Clearing the flag lets StartTutorial move on; if every remaining key is already seen, it
		// ends in Resume and Destroy without the close animation.
		if (tutorialsToOpen.Count > 0)
		{
			isTutorialOpen = false;
			StartTutorial();
		}
		else
		{
			popUpAnimationHandler.ClosePopUp();
		}
	}

	void CheckTutorialState()
	{
		var everythingFinished = true;

		foreach (TutorialGodAbilitiesList item in GAList)
		{
			var key = item.key;
			// GetInt yields 0 for a key never set, so any unseen ability keeps the flag false; an
			// empty GAList sets the completion flag at once.
			var val = PlayerPrefs.GetInt(key);
			if (val == 0)
			{
				everythingFinished = false;
				break;
			}
		}
		
		if (everythingFinished)
		{
			PlayerPrefs.SetInt("HasCompletedGodAbilityTutorials", 1);
			PlayerPrefs.Save();
		}
	}

	void StartTutorial()
	{
		if (isTutorialOpen)
			return;
		
		if (tutorialsToOpen.Count <= 0)
		{
			GameHandler.Instance.PauseHandler.Resume(gameObject);
			Destroy(gameObject);
			return;
		}

		// Pauses before the skip checks; a call that only skips ends in the Resume and Destroy
		// above.
		GameHandler.Instance.PauseHandler.Pause(gameObject, true, false, true);

		var gaKey = tutorialsToOpen [0];
		tutorialsToOpen.Remove(gaKey);
		var showfPopup = PlayerPrefs.GetInt(gaKey);
		
		// Each skipped key recurses once, so five stale keys in a row nest five calls deep.
		if (showfPopup == 1)
		{
			StartTutorial();
			return;
		}
		
		TutorialGodAbilitiesList godAbility = null;
		foreach (TutorialGodAbilitiesList item in GAList)
		{
			if (item.key.Equals(gaKey))
			{
				godAbility = item;
				break;
			}
		}
		
		if (godAbility == null)
		{
			StartTutorial();
			return;
		}
		
		tk2dSprite godAbilityPreviewSprite = godAbilityPreview.GetComponent<tk2dSprite>();
		tk2dSprite godAbilityIconSprite = godAbilityIcon.GetComponent<tk2dSprite>();
		
		godAbilityPreviewSprite.SetSprite(godAbility.previewName);
		godAbilityIconSprite.SetSprite(godAbility.iconName);
		
		GodAbility ga = GameHandler.Instance.CavemanConfig.ConfigXml.GetGodAbility(gaKey);
		
		abilityName.text = godAbility.abilityName;
		abilityName.Commit();
		
		abilityDescription.text = ga.Description;
		abilityDescription.Commit();
		
		abilityTip.text = ga.SubDescription;
		abilityTip.Commit();
		
		// The key is marked seen as soon as its content is shown, not when the popup closes.
		PlayerPrefs.SetInt(gaKey, 1);
		PlayerPrefs.Save();
		
		CheckTutorialState();
		
		isTutorialOpen = true;
	}

	public void OpenGodAbilityTutorial(string godAbilityKey)
	{
		tutorialsToOpen.Add(godAbilityKey);
		StartTutorial();
	}
}
