/*
 * Connects the ability icon row to the detail panels: each icon selection updates the name and
 * portrait, description, sub-description and preview, the preview being looked up by the ability's
 * Id.
 */
using UnityEngine;

public class EncyclopediaGodAbilitiesTabController : MonoBehaviour
{
	public EncyclopediaGodAbilitiesIconsController godAbilityIcons;
	public tk2dTextMesh godAbilityDescription;
	public EncyclopediaGodAbilitiesSubDescriptionController godAbilitySubDescription;
	public EncyclopediaGodAbilityPreview godAbilityPreview;
	public EncyclopediaGodAbilitiesSelectionController godAbilitySelection;
	
	void Awake()
	{
		godAbilityIcons.OnIconClick += OnIconClick;
	}
	
	private void OnIconClick(GodAbility ability)
	{		
		godAbilitySelection.SetGodAbility(ability);
		godAbilityDescription.text = ability.Description;
		godAbilitySubDescription.SetGodAbility(ability);
		godAbilityPreview.ShowPreview(ability.Id);
	}
}
