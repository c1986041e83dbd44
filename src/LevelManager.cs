using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The stage the player is about to play or plays: its config entry, map layout and hero, the caves
// he may build on it, and the prefabs loaded for it. Also the map handed to the level builder.
public class LevelManager
{
	private const string LastUsedHeroKey = "lastUsedHeroCaveman";
	private const string DefaultHeroKey = "mainHero";
	private const string MapsFolder = "Maps/";

	public CavemanConfigXML Config;
	public UserSaveData UserData;
	// False when a stage is played from the level builder: the stage then runs without its tutorial.
	public bool AllowTutorial = true;
	public MapLevel CurrentEditingMap;

	private Stage currentStage;
	private MapLevel currentMap;
	// The current stage's cave statuses, copied so that locking a cave leaves the config as it is.
	private List<CaveStatus> caveStatuses = new List<CaveStatus>();
	private Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();

	public Stage CurrentStage
	{
		get { return currentStage; }
	}

	public int CurrentStageId
	{
		get { return currentStage != null ? currentStage.Id : 0; }
	}

	public MapLevel CurrentMap
	{
		get { return currentMap; }
	}

	// The hero the player last chose, else the main hero.
	public MainCaveman MainCavemanData
	{
		get
		{
			MainCaveman hero = Config.GetHeroWithKey(PlayerPrefs.GetString(LastUsedHeroKey, DefaultHeroKey));
			return hero ?? Config.GetHeroWithKey(DefaultHeroKey);
		}
	}

	public bool LoadStageAndMap(int stageId)
	{
		if (!LoadStage(stageId))
		{
			return false;
		}
		TextAsset layout = Resources.Load(MapsFolder + currentStage.Map.Name) as TextAsset;
		LoadMap(layout != null ? layout.text : null);
		return true;
	}

	// Keeps the current map, so a map opened in the level builder can be played on any stage.
	public bool LoadStage(int stageId)
	{
		Stage stage = Config.GetStageWithId(stageId);
		if (stage == null)
		{
			return false;
		}
		if (!AllowTutorial && stage.IsTutorial != 0)
		{
			stage = stage.Copy();
			stage.IsTutorial = 0;
		}
		currentStage = stage;
		RefreshCurrentStageCaveStatus();
		return true;
	}

	// Takes a map layout's XML; nothing (an empty text) leaves no current map.
	public void LoadMap(string layoutXml)
	{
		currentMap = ParseMap(layoutXml);
	}

	// Opens the map in the level builder.
	public void EditMap(string layoutXml)
	{
		CurrentEditingMap = ParseMap(layoutXml);
		Application.LoadLevel("LevelBuilderMain");
	}

	// A first clear is shown as new on the level map. The stage leaves the unlocked list for the
	// cleared one, and the next stage of the config is unlocked unless it was cleared already.
	public void StageCleared(StageInfo stage)
	{
		if (!UserData.HasClearedStage(stage.StageId))
		{
			stage.State = StageState.NewCleared;
		}
		UserData.AddStageCleared(stage);
		UserData.RemoveUnlockedStage(stage);

		int nextStageId = stage.StageId + 1;
		if (Config.GetStageWithId(nextStageId) != null && !UserData.HasClearedStage(nextStageId))
		{
			UserData.AddUnlockedStage(new StageInfo(nextStageId, RankStar.Zero, StageState.NewUnlocked));
		}
		UserData.Save();
	}

	public void RefreshCurrentStageCaveStatus()
	{
		caveStatuses = currentStage.CavesStatus.Select(status => new CaveStatus
		{
			CaveKey = status.CaveKey,
			MaxUpgradeId = status.MaxUpgradeId,
			Status = status.Status,
			UnlockWaveId = status.UnlockWaveId
		}).ToList();
	}

	// Null for a cave the stage does not list.
	public CaveStatus GetCaveStatusWithKey(string caveKey)
	{
		return caveStatuses.Find(status => status.CaveKey == caveKey);
	}

	// The caves the stage lets the player have, built now or unlocked later.
	public CaveStatus[] GetAllowedCaves()
	{
		return caveStatuses.Where(status => status.Status != CaveStatus.CStatus.Disabled).ToArray();
	}

	// The caves the player can build now.
	public CaveStatus[] GetUnlockCavesOnCurrentStage()
	{
		return caveStatuses.Where(status => status.Status == CaveStatus.CStatus.Enabled).ToArray();
	}

	public bool IsCaveUnlock(string caveKey)
	{
		CaveStatus status = GetCaveStatusWithKey(caveKey);
		return status != null && status.Status == CaveStatus.CStatus.Enabled;
	}

	// A cave the stage does not list is added, upgradable to its last level.
	public void UnlockCave(string caveKey)
	{
		CaveStatus status = GetCaveStatusWithKey(caveKey);
		if (status == null)
		{
			status = new CaveStatus { CaveKey = caveKey, MaxUpgradeId = Config.GetCaveWithKey(caveKey).CaveUpgrades.Max(level => level.Id) };
			caveStatuses.Add(status);
		}
		status.Status = CaveStatus.CStatus.Enabled;
	}

	public void LockCave(string caveKey)
	{
		CaveStatus status = GetCaveStatusWithKey(caveKey);
		if (status != null)
		{
			status.Status = CaveStatus.CStatus.Locked;
		}
	}

	// Cave prefabs are named by their cave keys.
	public GameObject GetCavePrefab(string caveKey)
	{
		return LoadPrefab(caveKey);
	}

	// Warrior prefabs are named by their warrior keys.
	public GameObject GetUnitPrefab(string warriorKey)
	{
		return LoadPrefab(warriorKey);
	}

	public void UseHeroCaveman(string heroKey)
	{
		PlayerPrefs.SetString(LastUsedHeroKey, heroKey);
		PlayerPrefs.Save();
	}

	public void UnloadLoadedAssets()
	{
		loadedPrefabs.Clear();
		Resources.UnloadUnusedAssets();
	}

	private GameObject LoadPrefab(string name)
	{
		GameObject prefab;
		if (!loadedPrefabs.TryGetValue(name, out prefab))
		{
			prefab = Resources.Load(name) as GameObject;
			loadedPrefabs[name] = prefab;
		}
		return prefab;
	}

	private static MapLevel ParseMap(string layoutXml)
	{
		if (string.IsNullOrEmpty(layoutXml))
		{
			return null;
		}
		return new MapLevel((MapLayout)XmlManager.LoadInstanceAsXml(layoutXml, typeof(MapLayout)));
	}
}
