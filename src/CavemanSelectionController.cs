using UnityEngine;

public class CavemanSelectionController : MonoBehaviour {
	
	public tk2dTextMesh cavemanName;
	public EncyclopediaCavePreviewController cavemanPreview;
	
	// Set the caveman selected
	// updates the name
	public void SetCaveman (Warrior warrior) {
		// A null warrior leaves both the preview and the name unchanged.
		if (warrior != null) {
			// update the screen
			cavemanPreview.SetPreview(warrior.WarriorKey);
			cavemanName.text = warrior.Name.ToUpper();
		}
	}

}
