/*
 * Relays a caveman icon click to the tab's panels: Awake hooks the icons controller, and
 * OnIconClick pushes the warrior and cave into the selection, description, attack-type, stats and
 * tips panels.
 */
using UnityEngine;

public class EncyclopediaCavemenTabController : MonoBehaviour {

	public GameObject cavemanSelection;
	
	// cavemanSelectionController
	
	public GameObject cavemanDescription;
	
	// label
	
	public GameObject cavemanAttackType;
	
	// label
	
	public GameObject cavemanStatistics;
	
	// cavemanStatsController
	
	public GameObject cavemanIcons;
	
	// cavemanIconsController
	
	public GameObject cavemanTips;

	void Awake()
	{
		CavemanIconsController iconsController = cavemanIcons.GetComponent<CavemanIconsController>();
		iconsController.OnIconClick = OnIconClick;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Each panel field is optional; an unassigned one is skipped. The description and attack-type
	/// labels take their text from the cave, not the warrior, and the stats panel rebuilds its
	/// level tabs for this warrior.
	/// </summary>
	public void OnIconClick(Cave cave, Warrior warrior)
	{
		if (cavemanSelection != null) {
			cavemanSelection.GetComponent<CavemanSelectionController>().SetCaveman(warrior);
		}

		if (cavemanDescription != null) {
			tk2dTextMesh textMesh = cavemanDescription.GetComponent<tk2dTextMesh>();
			textMesh.text = cave.Description;
			textMesh.Commit();
		}

		if (cavemanAttackType != null) {
			tk2dTextMesh textMesh = cavemanAttackType.GetComponent<tk2dTextMesh>();
			textMesh.text = cave.Type;
			textMesh.Commit();
		}

		if (cavemanStatistics != null) {
			cavemanStatistics.GetComponent<CavemanStatsController>().SetCavemanData(warrior, cave);
		}

		if (cavemanTips != null) {
			cavemanTips.GetComponent<EncyclopediaCavemanTipsController>().SetTips(warrior);
		}
	}
}
