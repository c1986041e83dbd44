/*
 * Holds the player's progress and persists it as XML. This covers cleared and unlocked stages, the
 * star total, flowers, rate-me popup flags, item and god-ability levels, collected flower patches
 * and hero unlocks. Load reads User.xml from a fixed device folder or from Unity's persistent data
 * path. It falls back to fresh defaults when the file is missing, empty or fails to load, and it
 * runs PatchRanking once, gated by a PlayerPrefs key. Save takes a snapshot with Clone and writes
 * it on a background thread, folding requests made during a write into one more write. Several
 * list getters create their list on first access, so they never return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class UserSaveData {

	/// <summary>
	/// Both Setup and Load build their Saves folder from this fixed path. Load also checks Unity's
	/// persistent data path.
	/// </summary>
	private const string androidPersistentDataPath = "data/data/com.elvarix.savethecave/files/";

	private string fileName = "User.xml";

	private List<StageInfo> clearedStages = new List<StageInfo>();
	public List<StageInfo> ClearedStages {
		get {
			return clearedStages;
		}
	}

	private List<StageInfo> unlockedStages = new List<StageInfo>();
	public List<StageInfo> UnlockedStages {
		get {
			return unlockedStages;
		}
	}

	private int flowers;
	public int Flowers {
		get {
			return flowers;
		}
		set {
			flowers = value;
		}
	}

	private int rateMePopupOcurrence;
	public int RateMePopupOcurrence {
		get {
			return rateMePopupOcurrence;
		}
		set {
			rateMePopupOcurrence = value;
		}
	}

	private bool hasDelayedRateMePopup;
	public bool HasDelayedRateMePopup {
		get {
			return hasDelayedRateMePopup;
		}
		set {
			hasDelayedRateMePopup = value;
		}
	}

	private bool neverShowRateMe;
	public bool NeverShowRateMe {
		get {
			return neverShowRateMe;
		}
		set {
			neverShowRateMe = value;
		}
	}

	private List<string> spawnedMonsterList = new List<string>();
	public List<string> SpawnedMonsterList {
		get {
			return spawnedMonsterList;
		}
		set {
			spawnedMonsterList = value;
		}
	}

	private List<ItemAbilityStatus> itemAbilities;
	public List<ItemAbilityStatus> ItemAbilities {
		get {
			if (itemAbilities == null) {
				itemAbilities = new List<ItemAbilityStatus> ();
			}
			return itemAbilities;
		}
		set {
			itemAbilities = value;
		}
	}

	private List<string> unlockedCavemanList = new List<string>();
	public List<string> UnlockedCavemanList {
		get {
			return unlockedCavemanList;
		}
		set {
			unlockedCavemanList = value;
		}
	}

	private List<GAUpgradeLevel> godAbilityUpgradeLevel;
	public List<GAUpgradeLevel> GodAbilityUpgradeLevel {
		get {
			if (godAbilityUpgradeLevel == null) {
				godAbilityUpgradeLevel = new List<GAUpgradeLevel> ();
			}
			return godAbilityUpgradeLevel;
		}
	}

	private int currentStar;
	/// <summary>
	/// Writes through this setter are clamped at zero, for example -3 becomes 0. AddStageCleared
	/// changes the field directly.
	/// </summary>
	public int CurrentStar {
		get {
			return currentStar;
		}
		set {
			currentStar = value;
			if (currentStar < 0) {
				currentStar = 0;
			}
		}
	}

	private List<CollectedFlowerPatchStatus> collectedFlowerPatchStatuses;
	public List<CollectedFlowerPatchStatus> CollectedFlowerPatchStatuses {
		get {
			if (collectedFlowerPatchStatuses == null) {
				collectedFlowerPatchStatuses = new List<CollectedFlowerPatchStatus> ();
			}
			return collectedFlowerPatchStatuses;
		}
	}

	private List<HeroStatus> heroStatusList;
	public List<HeroStatus> HeroStatusList {
		get {
			if (heroStatusList == null) {
				heroStatusList = new List<HeroStatus> ();
			}
			return heroStatusList;
		}
	}

	/// <summary>
	/// Reads no file. It builds a fresh record with only stage 1 unlocked, at one star and in the
	/// NewUnlocked state.
	/// </summary>
	public static UserSaveData LoadFromBinary (CavemanConfig defaultData) {
		UserSaveData saveData = new UserSaveData ();
		saveData.rateMePopupOcurrence = 0;
		saveData.hasDelayedRateMePopup = false;
		saveData.neverShowRateMe = false;

		StageInfo stage1 = new StageInfo(1, RankStar.One, StageState.NewUnlocked);
		saveData.AddUnlockedStage (stage1);

		return saveData;
	}

	public void AddStageCleared (StageInfo stage) {
		IEnumerable<StageInfo> stages = clearedStages.Where( stageCleared => {
			return stageCleared.StageId == stage.StageId;
		});

		// The star total grows only by the improvement. Example: saved star 2 and new star 3 add
		// 1, while a new star of 1 or 2 leaves the total and the saved star unchanged. The state
		// becomes Cleared either way.
		if (stages.Count() > 0) {
			StageInfo savedClearedStage = stages.FirstOrDefault();
			if (savedClearedStage.Star < stage.Star) {
				int savedStar = int.Parse(EnumHelper.ConvertToString(savedClearedStage.Star));
				int newStar = int.Parse(EnumHelper.ConvertToString(stage.Star));
				currentStar += newStar - savedStar;
				savedClearedStage.Star = stage.Star;
			}
			savedClearedStage.State = StageState.Cleared;
		} else {
			// A first clear stores the caller's object itself and adds its full star count.
			clearedStages.Add (stage);
			currentStar += int.Parse(EnumHelper.ConvertToString(stage.Star));
		}
	}

	public StageInfo GetStageCleared (int stageId) {
		// SingleOrDefault throws if two cleared entries share an id. AddStageCleared never adds a
		// second entry for the same id.
		StageInfo stage = clearedStages.Where (stageCleared => {
						return stageCleared.StageId == stageId;
				}).
								SingleOrDefault ();

		if (stage != null) {
			return stage;
		} else {
			return null;
		}
	}

	public void AddUnlockedStage (StageInfo stage) {
		if (stage == null) {
			return;
		}

		// A stage whose id is already unlocked is not added again.
		StageInfo clearedStage = unlockedStages.Where( stageUnlocked => {
						return stageUnlocked.StageId == stage.StageId;
				}).
								SingleOrDefault ();

		if (clearedStage == null) {
			unlockedStages.Add (stage);
		}
	}

	public void RemoveUnlockedStage (StageInfo stage) {
		if (stage == null) {
			return;
		}

		for (int i = 0; i < unlockedStages.Count; i++) {
			StageInfo someStage = unlockedStages[i];

			// Matching is by StageId, so a different object with the same id still removes the
			// stored entry.
			if (stage.StageId == someStage.StageId) {
				unlockedStages.RemoveAt(i);
			}
		}
	}

	// Item Ability
	public void UpdateItemAbilityStatus(ItemAbilityStatus itemStatus) {
		IEnumerable<ItemAbilityStatus> status = ItemAbilities.Where (itemAbility => {
						return itemAbility.itemKey.Equals (itemStatus.itemKey);
				});

		if (status.Count () <= 0) {
			// A new object is stored instead of the argument, so later changes to the caller's
			// object do not reach the saved data.
			ItemAbilityStatus newItemStatus = new ItemAbilityStatus(itemStatus.itemKey, itemStatus.count, itemStatus.level);
			ItemAbilities.Add(newItemStatus);
		} else {
			ItemAbilityStatus savedStatus = status.First();
			savedStatus.count = itemStatus.count;
			savedStatus.level = itemStatus.level;
		}

		// Event, so that listeners can be updated real time
		Messenger.Broadcast ("EventItemStatusUpdated", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Returns the stored object, so changes made to it change the saved state, or null when the
	/// key is unknown.
	/// </summary>
	public ItemAbilityStatus GetItemAbilityStatus(string itemKey) {
		IEnumerable<ItemAbilityStatus> status = ItemAbilities.Where (ability => {
						return ability.itemKey.Equals (itemKey);
				});

		if (status.Count () > 0) {
			return status.First ();
		} else {
			return null;
		}
	}

	// God Ability
	public GAUpgradeLevel GetUpgradeLevel(string abilityKey) {
		IEnumerable<GAUpgradeLevel> upgrade = GodAbilityUpgradeLevel.Where (upgradeLevel => {
						return upgradeLevel.abilityKey.Equals (abilityKey);
				});

		if (upgrade.Count () > 0) {
			return upgrade.First ();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Updates the first entry with this key in place, or appends a new entry when none exists.
	/// </summary>
	public void UpdateGodAbilityUpgradeLevel(string abilityKey, int currentLevel) {
		bool doesUpgradeLevelExist = false;

		foreach(GAUpgradeLevel upgradeLevel in GodAbilityUpgradeLevel) {
			if (upgradeLevel.abilityKey.Equals(abilityKey)) {
				upgradeLevel.currentLevel = currentLevel;
				doesUpgradeLevelExist = true;
				break;
			}
		}

		if (!doesUpgradeLevelExist) {
			GAUpgradeLevel newLevel = new GAUpgradeLevel();
			newLevel.abilityKey = abilityKey;
			newLevel.currentLevel = currentLevel;
			GodAbilityUpgradeLevel.Add(newLevel);
		}
	}

	public bool HasSavedGodAbilityUpgradeLevel (string abilityKey) {
		IEnumerable<GAUpgradeLevel> upgradeLevels = GodAbilityUpgradeLevel.Where (upgradeLevel => {
						return upgradeLevel.abilityKey.Equals (abilityKey);
				});

		if (upgradeLevels.Count () > 0) {
			return true;
		} else {
			return false;
		}
	}

	// Gatherable
	public void CollectFlowerPatch(int stageId, int flowerPatchId) {
		// One status per stage holds the ids of the patches collected there. A patch id is added
		// only once per stage.
		CollectedFlowerPatchStatus status = CollectedFlowerPatchStatuses.Find (
			delegate(CollectedFlowerPatchStatus item) {
				return item.stageId == stageId;
			}
		);

		if (status != null) {
			if(!status.flowerPatchList.Contains(flowerPatchId)) {
				status.flowerPatchList.Add(flowerPatchId);
			}
		} else {
			List<int> flowerPatchIds = new List<int>();
			flowerPatchIds.Add (flowerPatchId);
			status = new CollectedFlowerPatchStatus(stageId, flowerPatchIds);
			CollectedFlowerPatchStatuses.Add(status);
		}
	}

	/// <summary>
	/// An unknown stage or patch id leaves the data unchanged.
	/// </summary>
	public void ReturnCollectedFlowerPatch (int stageId, int flowerPatchId) {
		CollectedFlowerPatchStatus status = CollectedFlowerPatchStatuses.Find (
			delegate(CollectedFlowerPatchStatus item) {
				return item.stageId == stageId;
			}
		);
		
		if (status != null) {
			if(status.flowerPatchList.Contains(flowerPatchId)) {
				status.flowerPatchList.Remove(flowerPatchId);
			}
		}
	}

	// Reset the flower patch state
	public void ClearCollectedFlowerPatches() {
		CollectedFlowerPatchStatuses.Clear ();
	}

	public bool HasCollectedFlowerPatch(int stageId, int flowerPatchId) {
		CollectedFlowerPatchStatus status = CollectedFlowerPatchStatuses.Find (
			delegate(CollectedFlowerPatchStatus item) {
				return item.stageId == stageId;
			}
			);

		if (status != null) {
			return status.flowerPatchList.Contains(flowerPatchId);
		} else {
			return false;
		}
	}

	/// <summary>
	/// Sets the flag on an existing entry, or adds a new unlocked entry for a key not seen before.
	/// </summary>
	public void UnlockHero (string heroKey) {
		foreach(HeroStatus heroStatus in HeroStatusList) {
			if (heroStatus.heroKey.Equals(heroKey)) {
				heroStatus.unlocked = true;
				return;
			}
		}
		
		HeroStatus status = new HeroStatus (heroKey, true);
		HeroStatusList.Add (status);
	}
	
	/// <summary>
	/// Unknown hero keys count as locked.
	/// </summary>
	public bool IsHeroUnlocked (string heroKey) {
		foreach(HeroStatus heroStatus in HeroStatusList) {
			if (heroStatus.heroKey.Equals(heroKey)) {
				return heroStatus.unlocked;
			}
		}
		
		return false;
	}

	////
	// SAVE SYSTEM
	////
	private string saveDirectory;
	/// <summary>
	/// True from the moment a write thread is started until Saved finds no queued request. It is
	/// read and written only under saveLock.
	/// </summary>
	private bool saving;
	private bool savingQueued;
	private bool setup;
	/// <summary>
	/// Guards saving, savingQueued and queuedClone between the game thread and the write thread.
	/// </summary>
	private readonly object saveLock = new object ();
	private UserSaveData queuedClone;

	/// <summary>
	/// Only one write thread runs at a time. A Save requested during a write only sets
	/// savingQueued and takes a snapshot, so any number of requests made meanwhile collapse into one more write
	/// afterwards. The snapshot is taken here, before the thread starts, so the worker does not
	/// walk lists that the game is still changing.
	/// </summary>
	public void Save () {
		lock (saveLock) {
			if (!saving) {
				Setup();
				// Setting saving under the lock before the thread starts means a second Save from
				// any thread takes the queue branch.
				saving = true;
				UserSaveData saveDataClone = Clone ();
				Thread savingThread = new Thread (() => Saving (saveDataClone));
				savingThread.Start ();
			} else {
				DLogger.Log("A saving process is currently in progress. Queueing saving process...");
				savingQueued = true;
				// Replaces any earlier queued snapshot, so the newest state is what gets written
				// next.
				queuedClone = Clone ();
			}
		}
	}

	private void Setup () {
		if (!setup) {
			// saveDirectory is computed only once. The existence check below still runs on every
			// Save, so a removed folder is created again.
			setup = true;
			saveDirectory = androidPersistentDataPath + "/Saves/";
		}
		
		if (!Directory.Exists (saveDirectory)) {
			Directory.CreateDirectory (saveDirectory);
		}
	}

	/// <summary>
	/// Runs on the worker thread. Saved, and any queued write it starts, also run on that thread.
	/// </summary>
	private void Saving (UserSaveData saveDataClone) {
		DLogger.Log ("Saving...");

		XmlManager.SaveInstanceAsXml (fileName, saveDirectory, typeof(UserSaveData), saveDataClone);
		
		Saved ();
	}

	private void Saved () {
		DLogger.Log ("Saving done.");
		UserSaveData next = null;
		lock (saveLock) {
			// A queued snapshot is written next on this thread with saving still set, so a Save
			// made meanwhile only queues itself again.
			saving = false;
			
			if (savingQueued) {
				DLogger.Log ("Starting queued saving process...");
				savingQueued = false;
				next = queuedClone;
				queuedClone = null;
				saving = true;
			}
		}
		// The queued write runs outside the lock, so a Save from the game thread is not blocked
		// while the file is written. The chain of Saving and Saved repeats until nothing is
		// queued.
		if (next != null) {
			Saving (next);
		}
	}

	public static UserSaveData Load (CavemanConfig defaultData) {
		UserSaveData load = null;
		string filePath = string.Empty;

		filePath = androidPersistentDataPath + "/Saves/";

		string fileName = "User.xml";

		FileInfo fileInfo = new FileInfo (filePath + fileName);

		// Old file does not exist, fall back to the persistent data path
		if (!fileInfo.Exists) {
			filePath = Application.persistentDataPath + "/Saves/";
			fileInfo = new FileInfo (filePath + fileName);
		}
		
		if (fileInfo.Exists) {
			try {
				StreamReader streamReader = new StreamReader (filePath + fileName);
				string data = streamReader.ReadToEnd ();
				streamReader.Close ();
				
				if (!string.IsNullOrEmpty (data)) {
					load = (UserSaveData)XmlManager.LoadInstanceAsXml (data, typeof(UserSaveData));
					// The patch runs only when the key is absent, and the patched data is saved
					// straight away.
					if (!PlayerPrefs.HasKey("DidPatchRank")) {
						load.PatchRanking();
						load.Save();
					}
				} else {
					load = LoadFromBinary (defaultData);
				}
			} catch {
				// Any exception while reading or parsing gives the default record instead of
				// stopping the load.
				load = LoadFromBinary (defaultData);
			}
		} else {
			load = LoadFromBinary (defaultData);
		}

		// The key is set on every path, including a fresh default record, so PatchRanking never
		// runs on a later launch.
		PlayerPrefs.SetInt ("DidPatchRank", 1);
		return load;
	}

	public bool HasClearedStage (int stageId) {
		StageInfo stageInfo = clearedStages.Where (stage => {
			return stage.StageId == stageId;
		}).SingleOrDefault ();
		
		if (stageInfo != null) {
			return true;
		} else {
			return false;
		}
	}

	public bool HasUnlockedStage (int stageId) {
		// A cleared stage counts as unlocked even if it is missing from unlockedStages.
		if (HasClearedStage (stageId) || unlockedStages.Any (stage => stage.StageId == stageId)) {
			return true;
		} else {
			return false;
		}
	}

	// Clone copies the collections to avoid concurrent access exceptions while saving
	private UserSaveData Clone () {
		// CurrentStar is assigned through its setter, so a negative total becomes 0 in the
		// snapshot.
		return new UserSaveData {
			clearedStages = new List<StageInfo> (clearedStages),
			unlockedStages = new List<StageInfo> (unlockedStages),
			fileName = fileName.ToString (),
			hasDelayedRateMePopup = hasDelayedRateMePopup,
			neverShowRateMe = neverShowRateMe,
			rateMePopupOcurrence = rateMePopupOcurrence,
			flowers = flowers,
			saveDirectory = saveDirectory.ToString (),
			saving = saving,
			savingQueued = savingQueued,
			spawnedMonsterList = new List<string> (spawnedMonsterList),
			ItemAbilities = new List<ItemAbilityStatus> (ItemAbilities),
			unlockedCavemanList = new List<string> (unlockedCavemanList),
			godAbilityUpgradeLevel = new List<GAUpgradeLevel> (GodAbilityUpgradeLevel),
			collectedFlowerPatchStatuses = new List<CollectedFlowerPatchStatus> (CollectedFlowerPatchStatuses),
			heroStatusList = new List<HeroStatus> (HeroStatusList),
			CurrentStar = CurrentStar
		};
	}

	void PatchRanking()
	{
		// Stars are added to the existing total without resetting it first. Example: cleared ranks
		// A, B and D add 3 + 2 + 1 = 6. Ranks not listed keep their star and add nothing.
		foreach (StageInfo stageInfo in clearedStages) {
			switch (stageInfo.Rank) {						
				case Rank.A:
					stageInfo.Star = RankStar.Three;
					CurrentStar += 3;
					break;		
				case Rank.B:
					stageInfo.Star = RankStar.Two;
					CurrentStar += 2;
					break;
				case Rank.C:
				case Rank.D:
				case Rank.E:
					stageInfo.Star = RankStar.One;
					CurrentStar += 1;
					break;
				default:
					break;
			}
		}
	}
}
