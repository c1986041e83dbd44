/*
 * Builds a row of god-ability icons from the config and keeps one selected: Awake creates the
 * buttons, maps each to its ability, and restores the selection saved under "lastSelectedAbility".
 * SelectIcon moves the highlight, blocks clicks on the chosen icon and reports its ability through
 * OnIconClick, which must already have a handler when Awake runs because the initial selection is
 * reported without a check.
 */
using UnityEngine;
using System.Collections.Generic;

public class EncyclopediaGodAbilitiesIconsController : MonoBehaviour
{
	public delegate void EncyclopediaGodAbilitiesIconsControllerDelegate (GodAbility ability);
	
	public GameObject buttonPrefab;
	public GameObject iconHighlight;
	public EncyclopediaGodAbilitiesIconsControllerDelegate OnIconClick;
	
	private GodAbility[] godAbilities;
	private GodAbility currentlySelectedGodAbility;
	private GameObject currentlySelectedIcon;
	private CavemanConfigXML currentConfig;
	private GameHandler gameHandler;
	private Dictionary<GameObject,GodAbility> godAbilityEncyclopedia = new Dictionary<GameObject, GodAbility>();
	
	void Awake ()
	{
		gameHandler = Singleton<GameHandler>.Instance;
		currentConfig = gameHandler.CavemanConfig.ConfigXml;

		SetUpIcons ();
		DisplayFirstGodAbility();
	}
	
	
	private void SetUpIcons ()
	{
		godAbilities = currentConfig.GodAbilities;
		int numIcons = godAbilities.Length;
		
		if (numIcons <= 0)
			return;
		
		// Icons sit 180 units apart on x, so the third icon (i = 2) is at x 360.
		float horizontalSeparation = 180f;
		
		for (int i = 0; i < numIcons; i++) {
			Vector3 godAbilityPos = new Vector3 (horizontalSeparation * i, 0.0f, 0.0f);
			GameObject newButton = Instantiate (buttonPrefab) as GameObject;
			newButton.transform.parent = gameObject.transform;
			newButton.transform.localPosition = godAbilityPos;
			
			GodAbility godAbility = godAbilities [i];			
			
			tk2dSprite buttonSprite = newButton.GetComponentInChildren<tk2dSprite> ();
			buttonSprite.spriteId = buttonSprite.GetSpriteIdByName (godAbility.EncyclopediaIcon);
		
			tk2dUIItem button = newButton.GetComponent<tk2dUIItem> ();
			button.OnClickUIItem += AbilityIconSelected;
			
			if (!godAbilityEncyclopedia.ContainsKey (newButton))
				godAbilityEncyclopedia.Add (newButton, godAbility);
		}
	}
	
	private void DisplayFirstGodAbility()
	{
		string lastSelectedAbility = PlayerPrefs.GetString("lastSelectedAbility");
		GodAbility godAbility = null;
		tk2dUIItem button = null;
		
		if (lastSelectedAbility != null) {
			foreach(GodAbility ability in godAbilityEncyclopedia.Values) {
				if (ability.Name.Equals(lastSelectedAbility)) {
					godAbility = ability;
					break;
				}
			}
		}
		
		// With no saved match, the first icon the dictionary enumerates becomes the selection and
		// its name is saved for next time; with a match, the loop finds that ability's button.
		if (godAbility == null) {
			foreach(GameObject icon in godAbilityEncyclopedia.Keys) {				
				godAbility = godAbilityEncyclopedia[icon];
				button = icon.GetComponent<tk2dUIItem>();
				PlayerPrefs.SetString("lastSelectedAbility", godAbility.Name);
				PlayerPrefs.Save();
				break;
			}
		}
		else {
			foreach(GameObject icon in godAbilityEncyclopedia.Keys) {
				if (godAbilityEncyclopedia[icon] == godAbility) {
					button = icon.GetComponent<tk2dUIItem>();
					break;
				}
			}	
		}
		
		currentlySelectedGodAbility = godAbility;
		SelectIcon(button);
	}
	
	/// <summary>
	/// The previous icon's collider is re-enabled and the new one's disabled, so only the selected
	/// icon ignores clicks. The highlight is placed 48 units right of the button's world position.
	/// </summary>
	private void SelectIcon(tk2dUIItem button)
	{
		if (currentlySelectedIcon != null) {
			currentlySelectedIcon.GetComponent<BoxCollider>().enabled = true;
		}
		
		Vector3 newHighlight = button.gameObject.transform.position;
		newHighlight.x += 48.0f;
		iconHighlight.transform.position = newHighlight;
		
		currentlySelectedIcon = button.gameObject;
		currentlySelectedIcon.GetComponent<BoxCollider>().enabled = false;
		
		OnIconClick(currentlySelectedGodAbility);		
	}

	/// <summary>
	/// Clicking the selected ability again does nothing; otherwise the choice is saved so the next
	/// opening restores it.
	/// </summary>
	private void AbilityIconSelected(tk2dUIItem item)
	{		
		GodAbility godAbility = godAbilityEncyclopedia [item.gameObject];
		if (currentlySelectedGodAbility.Equals (godAbility))
			return;

		PlayerPrefs.SetString("lastSelectedAbility", godAbility.Name);
		PlayerPrefs.Save();

		currentlySelectedGodAbility = godAbility;
		SelectIcon(item);
	}
}
