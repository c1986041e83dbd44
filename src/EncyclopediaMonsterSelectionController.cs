/*
 * Shows the selected monster's portrait and upper-case name, choosing the portrait prefab whose
 * EncyclopediaPortraitData key matches the monster's MonsterIconKey.
 */
using UnityEngine;

public class EncyclopediaMonsterSelectionController : MonoBehaviour {

	public delegate void EncyclopediaMonsterSelectionControllerDelegate(Monster monster, MonsterIcons icons);
	public EncyclopediaMonsterSelectionControllerDelegate OnButtonLeftClick;
	public EncyclopediaMonsterSelectionControllerDelegate OnButtonRightClick;

    public GameObject monsterPortrait;
    public GameObject monsterName;

    private GameObject currentPortrait;    
    private string currentMonsterKey = string.Empty;

	public GameObject[] monsterPortraitPrefabs;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	public void SetMonsterPortrait(Monster monster, MonsterIcons icons)
	{		
		// Both arguments must be non-null or nothing changes. The monster's key is stored before
		// the prefab search.
		if (monster != null && icons != null) {
            currentMonsterKey = monster.Key;
			if (monsterPortrait != null && monsterPortraitPrefabs != null) {
				foreach(GameObject portraitPrefab in monsterPortraitPrefabs) {
					EncyclopediaPortraitData data = portraitPrefab.GetComponent<EncyclopediaPortraitData>();
					if (data != null && data.key.Equals(monster.MonsterIconKey)) {
						// The old portrait is destroyed only once a matching prefab is found, so a
						// monster without one keeps the previous portrait on screen while its name
						// updates.
						if (currentPortrait != null) {
							GameObject.Destroy(currentPortrait);
						}		
						currentPortrait = GameObject.Instantiate(portraitPrefab) as GameObject;
						currentPortrait.transform.parent = monsterPortrait.transform;
						currentPortrait.transform.localPosition = new Vector3(0.0f, 0.0f);				
						break;
					}
				}
			}

			if (monsterName != null) {
				tk2dTextMesh labelName = monsterName.GetComponent<tk2dTextMesh>();
				labelName.text = monster.Name.ToUpper();		
				labelName.Commit();
			}
		}

	}
}
