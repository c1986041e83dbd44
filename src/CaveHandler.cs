using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While the <see cref="CaveSlotSpawner"/> is the script that executes the spawns caves for the player to interact with and have them construct caves, 
/// the <see cref="CaveHandler"/> is the one in charge of interpreting what the player input and configures the <see cref="CaveSlotSpawner"/> to build a cave.
/// </summary>
public class CaveHandler : MonoBehaviour
{
    GameObject cavesHolder;
    GameObjectPool constructionPool;
    /// <summary>
    /// Keyed by cave slot id; an entry lasts from BuildCave until OnCaveBuilt.
    /// </summary>
    Dictionary<int, CaveConstructionController> caveConstructions = new Dictionary<int, CaveConstructionController>();

    List<CaveController> activeCaves;
    Dictionary<int, CaveSlotController> caveSlots;
    List<CaveSlotController> activeCaveSlots;

    private bool multiplayerEnabled;

    #region Delegates
    /// <summary>
    /// A delegate that is called when a cave slot is spawned.
    /// </summary>
    public Action<CaveSlotController, MapObject, int> OnCaveSlotSpawned;

    /// <summary>
    /// A delegate that is called when a cave is about to be built.
    /// </summary>
    public Action<int, string> OnWillBuildCave;
    #endregion

    #region Public
    /// <summary>
    /// The instance of a Cave Construction.
    /// </summary>
    public GameObject caveConstructionPrefab;

    /// <summary>
    /// The cave sound controller.
    /// </summary>
    public CaveUISoundController soundController;

    /// <summary>
    /// The holder of all the cave slots under the current gamefield/map.
    /// </summary>
    [HideInInspector]
    public GameObject caveSlotsHolder;

    /// <summary>
    /// The map sprite collection that was used by the current game field/map.
    /// </summary>
    [HideInInspector]
    public tk2dSpriteCollectionData mapCollectionData;

    /// <summary>
    /// The level manager that handles all the data pertaining to Caves.
    /// </summary>
    [HideInInspector]
    public LevelManager levelManager;

    /// <summary>
    /// A reference to the <see cref="PlayerCurrency"/> object.
    /// </summary>
    [HideInInspector]
    public PlayerCurrency playerCurrency;

    /// <summary>
    /// Cached cave slots data data to be used to spawn a cave slot.
    /// </summary>
    [HideInInspector]
    public MapObject[] caveSlotsData;

    /// <summary>
    /// The functionality responsible for spawning cave slots.
    /// </summary>
    public CaveSlotSpawner caveSlotSpawner;

    /// <summary>
    /// The name of the holder of all the caves.
    /// </summary>
    public string caveHolderName = "Caves";

    /// <summary>
    /// The level of a cave when it is created.
    /// </summary>
    public int caveFirstLevel = 1;

    #endregion

    #region MonoBehaviour Implementation

    /// <summary>
    /// Prepares activeCaves used to store a the currently built caves.
    /// 
    /// Spawns all the cave slots
    /// </summary>
    private void Start()
    {
        caveSlotSpawner.caveSlotsHolder	  = caveSlotsHolder;
        caveSlotSpawner.mapCollectionData = mapCollectionData;

        caveSlots = new Dictionary<int, CaveSlotController>();
        activeCaves = new List<CaveController>();
        activeCaveSlots = new List<CaveSlotController>();

        cavesHolder = new GameObject(caveHolderName);
        cavesHolder.transform.position = Vector3.zero;

        constructionPool = new GameObjectPool();
        constructionPool.Prefab = caveConstructionPrefab;

        // Only a standalone game or the server spawns slots, so clients never create their own
        // copies.
        if ((Network.peerType == NetworkPeerType.Disconnected) || (Network.isServer))
        {
            for (int i = 0; i < caveSlotsData.Length; i++)
            {
                var spawnedCaveSlot = SpawnCaveSlot(i);
                if (OnCaveSlotSpawned != null)
                {
                    // Fires after ConfigureCaveSlot, so listeners get a slot that is already
                    // registered and interactable.
                    OnCaveSlotSpawned(spawnedCaveSlot.GetComponent<CaveSlotController>(), caveSlotsData[i], i);
                }
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary> 
    /// This spawns a new cave slot and configures it.
    /// </summary>
    /// <param name="caveSlotId">Cave slot ID.</param>
    public GameObject SpawnCaveSlot(int caveSlotId)
    {
        var caveSlotData = caveSlotsData[caveSlotId];
        var spawnedCaveSlot = caveSlotSpawner.SpawnCaveSlot(caveSlotData);
        ConfigureCaveSlot(spawnedCaveSlot.GetComponent<CaveSlotController>(), caveSlotId);
        return spawnedCaveSlot;
    }

    public CaveSlotController GetCaveSlotWithID(int id)
    {
        // Throws KeyNotFoundException for an id that was never spawned.
        var caveSlotController = caveSlots[id];
        return caveSlotController;
    }

	/// <summary>
	/// Gets a cave based on a given ID.
	/// </summary>
	/// <returns>The cave with the given ID.</returns>
	/// <param name="id">ID.</param>
    public CaveController GetCaveWithID(int id)
    {
		var caveController = from cave in activeCaves where cave.CaveSlotId == id select cave;


		// Returns null when no built cave stands on that slot, for example while it is still under
		// construction.
		if(caveController.Count() > 0)
			return caveController.First();

        return null;
    }

	/// <summary>
	/// Retrieves a CaveConstructionController.
	/// </summary>
	/// <returns>The cave with the given ID.</returns>
	/// <param name="id">ID.</param>
    public CaveConstructionController GetCaveConstructionWithID(int id)
    {
        // Throws once construction has finished, because OnCaveBuilt removes the entry.
        var caveConstructionController = caveConstructions[id];
        return caveConstructionController;
    }

    public void ConfigureCavesForMultiplayer()
    {
        multiplayerEnabled = true;
        foreach (var caveSlot in caveSlots)
        {
            // Broadcasts only the slot ids, one message per registered slot.
            Messenger<int>.Broadcast("EventCaveSlotAddNetworkView", caveSlot.Key, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public void BuildCave(CaveSlotController caveSlot, string caveKey)
    {
        Messenger.Broadcast ("EventCaveBuilding", MessengerMode.DONT_REQUIRE_LISTENER);

        // The slot leaves the active list, so it no longer takes part in the close-other-UIs
        // sweeps while hidden.
        activeCaveSlots.Remove(caveSlot);
        caveSlot.gameObject.SetActive(false);
        GameObject cc = constructionPool.GetInstance();
        Vector3 spawnOffset = caveSlot.transform.position;
        // Puts the construction 25 units below the slot position.
        spawnOffset.y -= 25;
        cc.transform.position = spawnOffset;
        var caveConstruction = cc.GetComponent<CaveConstructionController>();
        caveConstruction.caveSlotId = caveSlot.caveSlotId;
        caveConstruction.cavePrefab = levelManager.GetCavePrefab(caveKey);
        // A construction instance reused from the pool and still registered is not added again;
        // Add would throw if the slot id were already a key.
        if (!caveConstructions.ContainsValue(caveConstruction))
        {
            caveConstructions.Add(caveSlot.caveSlotId, caveConstruction);
        }
        // StartBuilding runs only after the slot id and prefab are set, since both are needed when
        // the cave is built.
        caveConstruction.StartBuilding();

        soundController.PlayBuildSound();
    }

    public void BuildCave(int caveSlotID, string caveKey)
    {
        var caveSlot = GetCaveSlotWithID(caveSlotID);
        BuildCave(caveSlot, caveKey);
    }

    /// <summary>
    /// This will reactivate the <see cref="CaveSlotController"/> with the given id after a cave on that slot has been sold.
    /// </summary>
    /// <param name="caveSlotId">Cave slot ID.</param>
    public void ActivateCaveSlot(int caveSlotId)
    {
        var caveSlot = caveSlots[caveSlotId];
        caveSlot.gameObject.SetActive(true);
        caveSlot.Interactable = true;
        caveSlot.PlayerCurrency = playerCurrency;

        activeCaveSlots.Add(caveSlot);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// This is called when the player taps on the "Build Button" in a Cave Slot UI.
    /// 
    /// Here we replace the current Cave Slot with a Cave Construction which will play animations while the cave is being built.
    /// </summary>
    void OnBuildCave(CaveSlotController caveSlot, string caveKey)
    {
        if (OnWillBuildCave != null)
        {
            // Raised before the network check, so clients pass the request on even though they do
            // not build locally.
            OnWillBuildCave(caveSlot.caveSlotId, caveKey);
        }

        if ((Network.peerType == NetworkPeerType.Disconnected) || (Network.isServer))
        {
            Cave cave = levelManager.Config.GetCaveWithKey(caveKey);
            CaveLevel caveFirstUpgrade = cave.GetLevel(caveFirstLevel);

            // Currency for the first cave level is taken before building starts; no check here
            // that the player can pay.
            playerCurrency.DeductCurrency(caveFirstUpgrade.CostType, caveFirstUpgrade.CostAmount);

            BuildCave(caveSlot, caveKey);
        }
    }

    private CaveLevel[] GetUnlockedCaves()
    {
        var caveStatusLevel = levelManager.GetUnlockCavesOnCurrentStage();

        var availableCaveLevel = new List<CaveLevel>();
        foreach (var caveStatus in caveStatusLevel)
        {
            var cave = levelManager.Config.GetCaveWithKey(caveStatus.CaveKey);
            // Offers only the first upgrade of each unlocked cave, which is its build cost and
            // data.
            availableCaveLevel.Add(cave.CaveUpgrades[0]);
        }

        return availableCaveLevel.ToArray();
    }

    /// <summary>
    /// This is called when the cave has been built
    /// and it has replaced the Cave Construction with a fully animated working cave.
    /// </summary>
    /// <param name="cave">Cave.</param>
    void OnCaveBuilt(GameObject cave, CaveConstructionController constructor)
    {
        if (caveConstructions.ContainsValue(constructor))
        {
            // Removal is keyed by slot id, so the entry must still match the constructor that
            // reports the build.
            caveConstructions.Remove(constructor.caveSlotId);
        }
        cave.transform.parent = cavesHolder.transform;
        CaveController caveController = cave.GetComponent<CaveController>();

        activeCaves.Add(caveController);
        caveController.CaveSlotId = constructor.caveSlotId;
        caveController.CaveData = levelManager.Config.GetCaveWithKey(caveController.caveKey);
        caveController.UnitData = levelManager.Config.GetWarriorWithKey(caveController.CaveData.WarriorSpawnId);
        // The unit prefab comes from the warrior key of the spawned warrior, so CaveData must be
        // set first.
        caveController.UnitPrefab = levelManager.GetUnitPrefab(caveController.UnitData.WarriorKey);
        caveController.Level = caveFirstLevel;
        caveController.PlayerCurrency = playerCurrency;
        caveController.soundController = soundController;
        caveController.WorldBounds = levelManager.CurrentMap.Layout.WorldBounds;

        caveController.UpgradeAmount = levelManager.MainCavemanData.UpgradeAmount;
        caveController.UpgradeRate = levelManager.MainCavemanData.UpgradeRate;

        CaveStatus caveStatus = levelManager.GetCaveStatusWithKey(caveController.caveKey);

        caveController.MaxLevel = caveStatus.MaxUpgradeId;

        // Removed again in OnCaveSold, so a sold cave stops closing other UIs.
        caveController.OnUIOpen += OnCaveUIOpen;

        caveController.StartSpawning();

        // The construction object goes back to the pool only after the cave has taken over its
        // slot id.
        constructionPool.ReturnInstance(constructor.gameObject);

        Messenger<int, CaveController>.Broadcast("EventCaveBuilt", caveController.CaveSlotId, caveController, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// This will deactivate the cave that was sold and activate the <see cref="CaveSlotController"/> that it was previously sold from.
    /// </summary>
    /// <param name="cave">Cave.</param>
    void OnCaveSold(CaveController cave)
    {
        cave.OnUIOpen -= OnCaveUIOpen;

        soundController.PlaySoldSound();
        activeCaves.Remove(cave);
        // Brings back the slot stored in caveSlots, the same object that was hidden when building
        // started.
        ActivateCaveSlot(cave.CaveSlotId);
    }

    /// <summary>
    /// This forces all the <see cref="CaveSlotController"/> and <see cref="CaveController"/>s to close their UI
    /// if a new cave slot UI is opened.
    /// </summary>
    /// <param name="slot">Slot.</param>
    void OnCaveSlotUIOpen(CaveSlotController slot)
    {
        foreach(var caveSlot in activeCaveSlots)
        {
            // Compares ids rather than references, so the slot that opened its UI keeps it open.
            if(caveSlot.caveSlotId != slot.caveSlotId)
            {
                caveSlot.CloseBuildCaveUI();
            }
        }

        foreach (var cave in activeCaves)
        {
            cave.CloseUI();
        }
    }

    /// <summary>
    /// This forces all the <see cref="CaveSlotController"/> and <see cref="CaveController"/>s to close their UI
    /// if a new cave UI is opened.
    /// </summary>
    /// <param name="cave">Cave.</param>
    void OnCaveUIOpen(CaveController cave)
    {
        foreach (var caveSlot in activeCaveSlots)
        {
            caveSlot.CloseBuildCaveUI();
        }

        foreach (var c in activeCaves)
        {
            if(c.CaveSlotId != cave.CaveSlotId)
            {
                c.CloseUI();
            }
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// This configures a CaveSlotController by adding the external dependencies and callbacks it needs.
    /// </summary>
    /// <param name="caveSlot">Cave slot.</param>
    /// <param name="caveSlotId">Cave slot ID.</param>
    private void ConfigureCaveSlot(CaveSlotController caveSlot, int caveSlotId)
    {
        caveSlot.OnBuildCave += OnBuildCave;
        // CaveData is a delegate, so the slot asks for unlocked caves when needed, not a snapshot
        // taken now.
        caveSlot.CaveData += GetUnlockedCaves;
        caveSlot.PlayerCurrency = playerCurrency;
        caveSlot.caveSlotId = caveSlotId;
        caveSlot.soundController = soundController;
        caveSlot.OnCaveSlotUIOpened += OnCaveSlotUIOpen;
        caveSlot.Interactable = true;
        // Add throws on a duplicate id, so each slot id must be spawned only once.
        caveSlots.Add(caveSlot.caveSlotId, caveSlot);

        activeCaveSlots.Add(caveSlot);
    }

    #endregion
}
