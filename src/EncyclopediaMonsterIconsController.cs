/*
 * Builds the monster icon grid and tracks the selected monster: SetupIcons fills slots in the
 * order monsters were spawned, locking the rest, and maps each unlocked button to its monster.
 * DisplayFirstMonster restores the choice saved under "monsterName" and reports it through
 * SetFirstMonster; later clicks save the new choice, report it through OnIconClick and move the
 * highlight.
 */
using UnityEngine;
using System.Collections.Generic;

public class EncyclopediaMonsterIconsController : MonoBehaviour
{
	public GameObject buttonPrefab;
	private Monster[] monsters;
	/// <summary>
	/// Only unlocked buttons are keys here, so locked icons never resolve to a monster.
	/// </summary>
	private Dictionary<GameObject,Monster> monstersInEncyclopedia;

	public delegate void EncyclopediaMonsterIconsControllerDelegate(Monster monster, MonsterIcons icons);
	public EncyclopediaMonsterIconsControllerDelegate OnIconClick;
	public EncyclopediaMonsterIconsControllerDelegate SetFirstMonster;
	private bool displayedFirstMonster;
	private CavemanConfig currentConfig;
	private GameHandler gameHandler; 

	public GameObject iconHighlight;
	private GameObject currentSelectedIcon;
	private Monster currentlySelectedMonster;

	void Awake()
	{
		gameHandler = Singleton<GameHandler>.Instance;
		currentConfig = gameHandler.CavemanConfig;
		monstersInEncyclopedia = new Dictionary<GameObject,Monster>();
		SetupIcons();
		DisplayFirstMonster();
	}

	void Start () {
	
	}

	private void DisplayFirstMonster()
	{
		// Nothing runs unless SetFirstMonster already has a handler when this is called from
		// Awake.
		if (!displayedFirstMonster && SetFirstMonster != null) {
			string monsterName = PlayerPrefs.GetString("monsterName");
			Monster monster = null;
			tk2dUIItem button = null;

			if (monsterName != null) {
				foreach(Monster m in monstersInEncyclopedia.Values) {
					if (m.Name.Equals(monsterName)) {
						monster = m;
						break;
					}
				}
			}
			
			// With no saved match, the first button the dictionary enumerates is chosen and its
			// name saved; the selected icon's collider is then disabled so it cannot be clicked
			// again.
			if (monster == null) {
				foreach(GameObject go in monstersInEncyclopedia.Keys) {
					monster = monstersInEncyclopedia[go];
					button = go.GetComponent<tk2dUIItem>();
					PlayerPrefs.SetString("monsterName", monster.Name);
					PlayerPrefs.Save();
					break;
				}
			}
			else {
				foreach(GameObject go in monstersInEncyclopedia.Keys) {
					if (monstersInEncyclopedia[go] == monster) {
						button = go.GetComponent<tk2dUIItem>();
						break;
					}
				}
			}

			currentlySelectedMonster = monster;
			MonsterIcons icons = currentConfig.ConfigXml.GetMonsterIconsWithKey(monster.MonsterIconKey);
			SetFirstMonster(monster, icons);
			iconHighlight.transform.position = button.gameObject.transform.position;
			currentSelectedIcon = button.gameObject;
			currentSelectedIcon.GetComponent<BoxCollider>().enabled = false;
		}
	}

	private void updateHiglightPosition()
	{
		tk2dUIItem button = null;
		foreach(GameObject go in monstersInEncyclopedia.Keys) {
			if (monstersInEncyclopedia[go] == currentlySelectedMonster) {
				button = go.GetComponent<tk2dUIItem>();
				break;
			}
		}
		iconHighlight.transform.position = button.gameObject.transform.position;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The config's monster count sets the number of slots, 5 per row, 80 units apart with rows
	/// going down: 12 monsters give ceil(12 / 5) = 3 rows, and slot 7 lands at row 1, column 2,
	/// position (160, -80). With 4 spawned monsters, slots 0 to 3 show those monsters in spawn
	/// order and slots 4 to 11 show the "locked" sprite with their collider off.
	/// </summary>
	private void SetupIcons()
	{
		monsters = currentConfig.ConfigXml.Monsters;
		int numIcons = monsters.Length;

		int iconPerRow = 5;
		int numRows = Mathf.CeilToInt((float)numIcons / (float)iconPerRow);

		List<string> spawnedMonsters = gameHandler.UserSaveData.SpawnedMonsterList;
		int spawnedMonstersCount = spawnedMonsters.Count;

		float horizontalSpread = 80.0f;
		float verticalSpread = -80.0f;
		int current = 0;
		int validMonsterCount = 0;		
		for (int row = 0; row < numRows; row++) {
			for (int column = 0; column < iconPerRow; column++) {  
				if (current >= numIcons)
					break;

				Vector3 monsterIconPosition = new Vector3(horizontalSpread * column, verticalSpread * row, 0.0f);
				GameObject newButton = Instantiate(buttonPrefab) as GameObject;
				newButton.transform.parent = gameObject.transform;
				newButton.transform.localPosition = monsterIconPosition;

				if (validMonsterCount >= spawnedMonstersCount) {
					tk2dSprite buttonSprite = newButton.GetComponentInChildren<tk2dSprite>();
					buttonSprite.spriteId = buttonSprite.GetSpriteIdByName("locked");

					newButton.GetComponent<BoxCollider>().enabled = false;
				} 
				else  {
					if (spawnedMonstersCount != 0) {
						// validMonsterCount advances only on unlocked slots, so it indexes the
						// spawn list in order.
						string key = spawnedMonsters[validMonsterCount];						
						Monster monster = currentConfig.ConfigXml.GetMonsterWithKey(key);
						MonsterIcons icons = currentConfig.ConfigXml.GetMonsterIconsWithKey(monster.MonsterIconKey);
						tk2dSprite buttonSprite = newButton.GetComponentInChildren<tk2dSprite>();
						buttonSprite.spriteId = buttonSprite.GetSpriteIdByName(icons.EncyclopediaIconKey);
						validMonsterCount++;
						
						tk2dUIItem button = newButton.GetComponent<tk2dUIItem>();
						button.OnClickUIItem += ButtonMonsterSelected;
						
						if (!monstersInEncyclopedia.ContainsKey(newButton))
							monstersInEncyclopedia.Add(newButton, monster);
					}
				}
				current++;
			}
		}
	}

	/// <summary>
	/// A click on the already selected monster, compared by name, is ignored. Otherwise the
	/// previous icon's collider is restored and the new one's disabled, keeping exactly one icon
	/// unclickable.
	/// </summary>
	private void ButtonMonsterSelected (tk2dUIItem item)
	{
		Monster monster = monstersInEncyclopedia [item.gameObject];

		if (currentlySelectedMonster.Name.Equals(monster.Name))
			return;

		PlayerPrefs.SetString("monsterName", monster.Name);
		PlayerPrefs.Save();

		MonsterIcons icons = currentConfig.ConfigXml.GetMonsterIconsWithKey(monster.MonsterIconKey);		
		OnIconClick(monster, icons);
		iconHighlight.transform.position = item.gameObject.transform.position;
		currentlySelectedMonster = monster;

		currentSelectedIcon.GetComponent<BoxCollider>().enabled = true;
		currentSelectedIcon = item.gameObject;
		currentSelectedIcon.GetComponent<BoxCollider>().enabled = false;
	}
}
