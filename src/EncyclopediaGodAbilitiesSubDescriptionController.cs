/*
 * Writes a god ability's sub-description to its label with every "Tip: " removed; a null
 * description is passed to the label unchanged, and an unassigned label field skips the update.
 */
using UnityEngine;

public class EncyclopediaGodAbilitiesSubDescriptionController : MonoBehaviour {

	public GameObject SubDescriptionBodyGO;	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetGodAbility(GodAbility ability)
	{
		if (SubDescriptionBodyGO != null) {
			tk2dTextMesh labelName = SubDescriptionBodyGO.GetComponent<tk2dTextMesh>();
			string description = ability.SubDescription;
			if (description != null)
				description = description.Replace("Tip: ", string.Empty);
			labelName.text = description;		
			labelName.Commit();
		}
	}
}
