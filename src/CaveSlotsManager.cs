/*
 * Spawns cave slot objects from map data, keeps them in a registry keyed by slot id, and shows,
 * hides or highlights single slots on request. Each spawned CaveSlotController is wired to private
 * handlers here. These forward its events through the public Action fields with the slot or its
 * id. When one slot opens its build UI, they first close the UI on every other active slot. The
 * map collection, level manager, currency and holder fields must be assigned before SetupCaveSlots
 * or either SpawnCaveSlot overload runs, since spawning reads all of them.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaveSlotsManager : MonoBehaviour {
	/// <summary>
	/// All spawned slots by caveSlotId; the spawn methods add entries and nothing here removes
	/// them, so deactivated slots stay reachable.
	/// </summary>
	private Dictionary<int, CaveSlotController> caveSlots;
	/// <summary>
	/// Slots currently shown, a subset of caveSlots kept in step by ActivateCaveSlot and
	/// DeactivateCaveSlot.
	/// </summary>
	private List<CaveSlotController> activeCaveSlots;
	private List<CaveSlotController> caveSlotsInHeroRange;
	private CaveSlotController highlightedCaveSlot;

	public Action<CaveSlotController> OnCaveSlotSpawned;
	public Action<int, string> OnBuildCave;
	public Action<CaveSlotController> OnCaveSlotUIOpened;
	public Action<CaveSlotController, Vector3> OnHeroEnterCaveSlotRange;
	public Action<CaveSlotController, Vector3> OnHeroExitCaveSlotRange;

	[HideInInspector]
	public tk2dSpriteCollectionData mapCollectionData;
	public GameObject caveSlotPrefab;
	public MapObject[] caveSlotsData;
	[HideInInspector]
	public LevelManager levelManager;
	[HideInInspector]
	public PlayerCurrency playerCurrency;
	[HideInInspector]
	public GameObject caveSlotsHolder;

	public CaveUISoundController soundController;

	void Awake ()
	{
		caveSlots = new Dictionary<int, CaveSlotController>();
		activeCaveSlots = new List<CaveSlotController>();
		caveSlotsInHeroRange = new List<CaveSlotController>();

		foreach (CaveSlotController slot in activeCaveSlots)
		{
			slot.GetComponent<Collider>().enabled = false;
		}
	}

	void Start ()
	{
	}

	public void SetupCaveSlots()
	{
		// Slot ids equal indices into caveSlotsData, so entry i becomes slot i.
		for (int i = 0; i < caveSlotsData.Length; i++)
		{
			GameObject spawnedSlot = SpawnCaveSlot(i);
			if (OnCaveSlotSpawned != null)
			{
				OnCaveSlotSpawned(spawnedSlot.GetComponent<CaveSlotController>());
			}
		}
	}
	
	public void EnableCaveSlotsInteraction(bool value)
	{
		foreach (CaveSlotController slot in caveSlots.Values)
		{
			slot.Interactable = value;
		}
	}

	public void ActivateCaveSlot(int caveSlotId)
	{
		// The dictionary indexer throws KeyNotFoundException for an id never spawned;
		// GetCaveSlotWithID returns null instead.
		CaveSlotController spot = caveSlots[caveSlotId];
		// Activating an already active slot does nothing, so a slot is never listed twice.
		if (activeCaveSlots.Contains(spot))
		{
			return;
		}
		
		spot.gameObject.SetActive(true);
		spot.Interactable = true;
		spot.PlayerCurrency = playerCurrency;

		activeCaveSlots.Add(spot);
	}
	
	public void DeactivateCaveSlot(int caveSlotId)
	{
		CaveSlotController spot = caveSlots[caveSlotId];
		if (!activeCaveSlots.Contains(spot))
		{
			return;
		}
		
		// Besides hiding the slot, resets its occupancy and build-UI flags, so a later
		// ActivateCaveSlot starts from these values.
		spot.gameObject.SetActive(false);
		spot.Interactable = false;
		spot.occupied = false;
		spot.occupantLocalHero = true;
		spot.isBuildUiOpen = false;
		
		activeCaveSlots.Remove(spot);
		
		if (caveSlotsInHeroRange.Contains(spot))
		{
			caveSlotsInHeroRange.Remove(spot);
		}
	}

	public void HiglightCaveSlot(int caveslotId)
	{
		// Unknown ids throw as in ActivateCaveSlot; an inactive slot leaves every highlight and
		// collider unchanged.
		CaveSlotController spot = caveSlots[caveslotId];
		if (!activeCaveSlots.Contains(spot))
		{
			return;
		}

		spot.HighlightCaveSlot();
		// Afterwards the chosen slot is the only active slot with an enabled collider.
		spot.GetComponent<Collider>().enabled = true;
		
		foreach (CaveSlotController element in activeCaveSlots)
		{
			if (element.caveSlotId != caveslotId)
			{
				element.UnHighlightCaveSlot();
				element.GetComponent<Collider>().enabled = false;
			}
		}
	}

	public CaveSlotController GetCaveSlotWithID(int caveSlotID)
	{
		if (caveSlots.ContainsKey(caveSlotID))
		{
			return caveSlots[caveSlotID];
		}
		
		return null;
	}

	public void CloseAllCaveSlotUI()
	{
		foreach (CaveSlotController spot in activeCaveSlots)
		{
			spot.CloseBuildCaveUI();
		}
	}

	private void OnBuildCaveClicked(CaveSlotController caveSlot, string caveKey)
	{
		if (OnBuildCave != null)
		{
			OnBuildCave(caveSlot.caveSlotId, caveKey);
		}
	}
	
	private void HeroEnterCaveSlotRange(CaveSlotController caveSlot, Vector3 heroPosition)
	{
		if (OnHeroEnterCaveSlotRange != null)
		{
			OnHeroEnterCaveSlotRange(caveSlot, heroPosition);
		}
	}
	
	private void HeroExitCaveSlotRange(CaveSlotController caveSlot, Vector3 heroPosition)
	{
		if (OnHeroExitCaveSlotRange != null)
		{
			OnHeroExitCaveSlotRange(caveSlot, heroPosition);
		}
	}

	private void CaveSlotUIOpened(CaveSlotController caveSlot)
	{
		// Ids are compared rather than references; the slot that raised the event stays open, so
		// among active slots only it keeps its build UI.
		foreach (CaveSlotController spot in activeCaveSlots)
		{
			if (caveSlot.caveSlotId != spot.caveSlotId)
			{
				spot.CloseBuildCaveUI();
			}
		}

		if (OnCaveSlotUIOpened != null)
		{
			OnCaveSlotUIOpened(caveSlot);
		}
	}

	private void OnCaveSlotUIClosed(CaveSlotController slot)
	{

	}
	
	public GameObject SpawnCaveSlot(int caveSlotId)
	{
		MapObject mapObject = caveSlotsData[caveSlotId];

		// Position uses the entry's X and Y with its Stack value as z; rotation uses its Euler
		// angles.
		GameObject cave = (GameObject) Instantiate(caveSlotPrefab, new Vector3(mapObject.Position.X, mapObject.Position.Y, mapObject.Stack), Quaternion.Euler(mapObject.Rotation.x, mapObject.Rotation.y, mapObject.Rotation.z));
		Vector2 colliderSize = levelManager.Config.Vector2ValueFromGameConfigKey("caveSlotColliderSize");
		// Only x and y come from the config key; the prefab's collider depth is kept.
		cave.GetComponent<BoxCollider>().size = new Vector3(colliderSize.x, colliderSize.y, cave.GetComponent<BoxCollider>().size.z);
		cave.transform.parent = caveSlotsHolder.transform;

		tk2dSprite caveSprite = cave.GetComponent<tk2dSprite>();
		caveSprite.SetSprite(mapCollectionData, mapCollectionData.GetSpriteIdByName(mapObject.AssetKey));
		caveSprite.GetComponent<Renderer>().sortingLayerName = mapObject.SortingLayer;
		caveSprite.GetComponent<Renderer>().sortingOrder = mapObject.SortOrder;

		CaveSlotController caveSlot = cave.GetComponent<CaveSlotController>();
		caveSlot.OnBuildCave += OnBuildCaveClicked;
		// Passed as a method, so the unlocked list is rebuilt from the level manager each time the
		// slot calls it.
		caveSlot.CaveData = GetUnlockedCaves;
		caveSlot.PlayerCurrency = playerCurrency;
		caveSlot.caveSlotId = caveSlotId;
		caveSlot.soundController = soundController;
		caveSlot.OnHeroEnterCaveSlotRange += HeroEnterCaveSlotRange;
		caveSlot.OnHeroExitCaveSlotRange += HeroExitCaveSlotRange;
		caveSlot.OnCaveSlotUIOpened += CaveSlotUIOpened;
		caveSlot.OnCaveSlotUIClosed += OnCaveSlotUIClosed;
		caveSlot.Interactable = true;

		// Dictionary.Add throws ArgumentException for an id already present, so spawning the same
		// index twice fails here, after the object was instantiated.
		caveSlots.Add(caveSlot.caveSlotId, caveSlot);
		// New slots start active and interactable, so ActivateCaveSlot on them returns at once.
		activeCaveSlots.Add(caveSlot);

		return cave;
	}

	public GameObject SpawnCaveSlot(Vector2 position)
	{
		// Orders the registry by key to find the highest id; the new slot gets that id plus one,
		// e.g. ids 0, 1 and 4 give 5.
		IOrderedEnumerable<KeyValuePair<int, CaveSlotController>> orderedSlots = caveSlots.OrderBy(item => item.Key);
		// Depth, sprite and sorting are borrowed from the first map entry, so caveSlotsData must
		// not be empty.
		MapObject mapObject = caveSlotsData[0];
		
		GameObject cave = (GameObject) Instantiate(caveSlotPrefab, new Vector3(position.x, position.y, mapObject.Stack), Quaternion.identity);
		cave.transform.parent = caveSlotsHolder.transform;
		
		Vector2 colliderSize = levelManager.Config.Vector2ValueFromGameConfigKey("caveSlotColliderSize");
		cave.GetComponent<BoxCollider>().size = new Vector3(colliderSize.x, colliderSize.y, cave.GetComponent<BoxCollider>().size.z);
		
		tk2dSprite caveSprite = cave.GetComponent<tk2dSprite>();
		caveSprite.SetSprite(mapCollectionData, mapCollectionData.GetSpriteIdByName(mapObject.AssetKey));
		caveSprite.GetComponent<Renderer>().sortingLayerName = mapObject.SortingLayer;
		caveSprite.GetComponent<Renderer>().sortingOrder = mapObject.SortOrder;
		
		CaveSlotController caveSlot = cave.GetComponent<CaveSlotController>();
		caveSlot.OnBuildCave += OnBuildCaveClicked;
		caveSlot.CaveData = GetUnlockedCaves;
		caveSlot.PlayerCurrency = playerCurrency;
		// Last() throws InvalidOperationException when nothing has been spawned yet, so this
		// overload needs at least one existing slot.
		caveSlot.caveSlotId = orderedSlots.Last().Value.caveSlotId + 1;
		caveSlot.soundController = soundController;
		caveSlot.OnHeroEnterCaveSlotRange += HeroEnterCaveSlotRange;
		caveSlot.OnHeroExitCaveSlotRange += HeroExitCaveSlotRange;
		caveSlot.OnCaveSlotUIOpened += CaveSlotUIOpened;
		caveSlot.OnCaveSlotUIClosed += OnCaveSlotUIClosed;
		caveSlot.Interactable = true;
		
		caveSlots.Add(caveSlot.caveSlotId, caveSlot);
		activeCaveSlots.Add(caveSlot);

		return cave;
	}

    private CaveLevel[] GetUnlockedCaves()
    {
        // Yields one CaveLevel per cave status for the current stage, in the same order: the first
        // CaveUpgrades entry of the cave looked up by key. An empty status list gives an empty
        // array.
        CaveStatus[] cavesToUnlock = levelManager.GetUnlockCavesOnCurrentStage();

        List<CaveLevel> availableCaves = new List<CaveLevel>();

        foreach (CaveStatus cave in cavesToUnlock)
        {
            Cave caveToUnlock = levelManager.Config.GetCaveWithKey(cave.CaveKey);
            availableCaves.Add(caveToUnlock.CaveUpgrades[0]);
        }

        return availableCaves.ToArray();
    }
}
