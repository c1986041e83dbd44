/*
 * Shows a god ability's portrait sprite and its name in upper case; a null ability is ignored and
 * each display field is optional, skipped when unassigned.
 */
using UnityEngine;

public class EncyclopediaGodAbilitiesSelectionController : MonoBehaviour {
	
	public GameObject GodAbilitiesPortraitGO;
	public GameObject GodAbilitiesNameGO;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetGodAbility(GodAbility ability)
	{		
		if (ability != null) {
			if (GodAbilitiesPortraitGO != null) {
				tk2dSprite portrait = GodAbilitiesPortraitGO.GetComponent<tk2dSprite>();
				portrait.SetSprite(ability.EncyclopediaPortrait);
			}
			if (GodAbilitiesNameGO != null) {
				tk2dTextMesh labelName = GodAbilitiesNameGO.GetComponent<tk2dTextMesh>();
				labelName.text = ability.Name.ToUpper();		
				labelName.Commit();
			}
		}
	}
}
