using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the encyclopedia grid and remembers the last picked caveman in PlayerPrefs under
/// "cavemanKey".
/// </summary>
public class CavemanIconsController : MonoBehaviour {
	
	public GameObject iconHighlight;
	public GameObject buttonPrefab;
	public CavemanIconsControllerDelegate OnIconClick;
	
	[SerializeField] private CavemanEncyclopediaData currentlySelectedData;
	
	private Cave[] caves;
	
	private GameObject currentlySelectedIcon;
	// maps the caveman icon game objects with the Cave info
	private Dictionary<GameObject, CavemanEncyclopediaData> cavemenInEncyclopedia 
				= new Dictionary<GameObject, CavemanEncyclopediaData>();
	
	private CavemanConfigXML currentConfig;
	private GameHandler gameHandler;

	public delegate void CavemanIconsControllerDelegate(Cave cave, Warrior warrior);
	
	private void Awake () {
		gameHandler = Singleton<GameHandler>.Instance;
		currentConfig = gameHandler.CavemanConfig.ConfigXml;
		SetUpIcons();
		DisplayFirstCaveman();
	}
	
	private void Start () {

	}
	
	// Note: this a temporary fix for unlocking the cavemen in the encyclopedia after playing
	// the first few stages. It will check the unlocked stages and see what cavemen are
	// unlocked via those stages, and then unlock them.
	// This was chosen over the approach to unlock cavemen when the stages were unlocked
	// because this method was simpler and saved some bugs.
	private void UnlockCavemenFromUnlockedStages () {
		// Adds the cave of every unlocked cave status in an unlocked stage, skipping keys already
		// in the list and saving after each addition.
		List<StageInfo> currentUnlockedStages = gameHandler.UserSaveData.UnlockedStages;
		
		foreach (StageInfo stageInfo in currentUnlockedStages) {
			CaveStatus[] caveStatusList = currentConfig.GetCavesStatus(stageInfo.StageId);
			if (stageInfo.State == StageState.Unlocked) {
				foreach (CaveStatus caveStatus in caveStatusList) {
					if (caveStatus.Status == CaveStatus.CStatus.Enabled) {
						if (!gameHandler.UserSaveData.UnlockedCavemanList.Contains(caveStatus.CaveKey)) {
							gameHandler.UserSaveData.UnlockedCavemanList.Add(caveStatus.CaveKey);
							gameHandler.UserSaveData.Save();
						}
					}
				}
			}
		}
	}
	
	// Setup the icons in the UI
	private void SetUpIcons () {
		caves = currentConfig.Caves;
		int cavesCount = caves.Length;
		int maxIconsInARow = 5;
		
		// The number of slots always equals the number of caves. For example, 12 caves in rows of
		// 5 give 3 rows of 5, 5 and 2.
		int numberOfRows = Mathf.CeilToInt((float)cavesCount / (float)maxIconsInARow);
		
		List<string> unlockedCavemen = gameHandler.UserSaveData.UnlockedCavemanList;
		// Backfilling from stages runs only while the unlocked list is empty.
		if (unlockedCavemen.Count == 0) {
			// Temp - call UnlockCavemanFromUnlockedStages() once.
			UnlockCavemenFromUnlockedStages();
			unlockedCavemen = gameHandler.UserSaveData.UnlockedCavemanList;
		}
		int unlockedCavemenCount = unlockedCavemen.Count;		
		
		// Used to calculate the position of each caveman icon
		float xOffset = 80f;
		float yOffset = -80f;
		
		int caveIndex = 0;
		int cavemanIndex = 0;
		for (int i = 0; i < numberOfRows; i++) {
			for (int j = 0; j < maxIconsInARow; j++) {
				if (caveIndex >= cavesCount) {
					break;
				}
				// Icons are spaced 80 units apart, and rows go downward.
				Vector3 iconPosition = new Vector3(xOffset * j, yOffset * i, 0f);
				GameObject caveman = (GameObject)Instantiate(buttonPrefab);
				caveman.transform.parent = gameObject.transform;
				caveman.transform.localPosition = iconPosition;
				
				// Unlocked cavemen fill the first slots in list order; the remaining slots get the
				// "locked" sprite and no collider, so they cannot be clicked.
				if (cavemanIndex >= unlockedCavemenCount) {
					tk2dSprite sprite = caveman.GetComponentInChildren<tk2dSprite>();
					sprite.spriteId = sprite.GetSpriteIdByName("locked");
					caveman.GetComponent<BoxCollider>().enabled = false;
				}
				else if (unlockedCavemenCount != 0) {
					string cavemanKey = unlockedCavemen[cavemanIndex];
					Cave cavebyKey = currentConfig.GetCaveWithKey(cavemanKey);
					Warrior warrior = currentConfig.GetWarriorWithKey(cavebyKey.WarriorSpawnId);
					
					// set the cavemen icon
					tk2dSprite icon = caveman.GetComponentInChildren<tk2dSprite>();
					icon.spriteId = icon.GetSpriteIdByName(warrior.EncyclopediaIcon);
					
					cavemanIndex++;
					tk2dUIItem uiItem = caveman.GetComponent<tk2dUIItem>();
					uiItem.OnClickUIItem += CavemanIconSelected;
					if (!cavemenInEncyclopedia.ContainsKey(caveman)) {
						CavemanEncyclopediaData data = new CavemanEncyclopediaData();
						data.warrior = warrior;
						data.cave = cavebyKey;
						cavemenInEncyclopedia.Add(caveman, data);
					}
				}
				
				caveIndex++;
			}
		}
	}
	
	// Will display a highlighted icon for the first caveman in the encyclopedia
	void DisplayFirstCaveman () {
		// When the key is absent, the empty string matches no warrior, so the first entry is
		// chosen.
		string cavemanKey = PlayerPrefs.GetString("cavemanKey");
		
		CavemanEncyclopediaData cavemanData = null;
		
		tk2dUIItem button = null;
		if (cavemanKey != null) {
			foreach (CavemanEncyclopediaData value in cavemenInEncyclopedia.Values) {
				if (value.warrior.WarriorKey.Equals(cavemanKey)) {
					cavemanData = value;
					break;
				}
			}
		}
		// if the data is still null or no caveman key in player prefs, just get the first one
		if (cavemanData == null) {
			// This picks the first dictionary entry and persists it so the same caveman is shown
			// next time.
			foreach (GameObject cavemanIcon in cavemenInEncyclopedia.Keys) {
				cavemanData = cavemenInEncyclopedia[cavemanIcon];
				button = cavemanIcon.GetComponent<tk2dUIItem>();
				PlayerPrefs.SetString("cavemanKey", cavemanData.warrior.WarriorKey);
				PlayerPrefs.Save();
				break;
			}
		}
		else {
			// find the cavemanIcon that matches the selected data
			foreach (GameObject cavemanIcon in cavemenInEncyclopedia.Keys) {
				if (cavemenInEncyclopedia[cavemanIcon] == cavemanData) {
					button = cavemanIcon.GetComponent<tk2dUIItem>();
					break;
				}
			}
		}
		
		currentlySelectedData = cavemanData;
		
		// With no unlocked cavemen, button is null here and selection cannot proceed.
		if (button != null) {
			SelectIcon(button);
		}
	}
	
	// Selects the icon and highlights it
	private void SelectIcon (tk2dUIItem button) {
		// The previous icon's collider is re-enabled, and the new one's is disabled so it cannot
		// be clicked again while selected.
		if (currentlySelectedIcon != null) {
			currentlySelectedIcon.GetComponent<BoxCollider>().enabled = true;
		}
		iconHighlight.transform.position = button.gameObject.transform.position;
		currentlySelectedIcon = button.gameObject;
		currentlySelectedIcon.GetComponent<BoxCollider>().enabled = false;
		
		// OnIconClick must have a subscriber by the time this runs, because Awake already calls
		// this.
		OnIconClick(currentlySelectedData.cave, currentlySelectedData.warrior);
	}
	
	private void Update () {

	}
	
	private void CavemanIconSelected (tk2dUIItem item) {
		CavemanEncyclopediaData data = cavemenInEncyclopedia[item.gameObject];
		// if they clicked the same one, ignore it
		if (currentlySelectedData.Equals(data))
			return;
		PlayerPrefs.SetString("cavemanKey", data.warrior.WarriorKey);
		PlayerPrefs.Save();
		currentlySelectedData = data;
		
		SelectIcon(item);
	}

}
