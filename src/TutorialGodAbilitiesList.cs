/*
 * Serializable record pairing a god-ability key with its preview, icon and display names.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGodAbilitiesList {

	public string key;
	public string previewName;
	public string iconName;
	public string abilityName;

}
