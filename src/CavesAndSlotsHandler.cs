/*
 * Links a cave slot manager and a cave manager: Start gives both the shared currency and level
 * data, subscribes to their events, and on an offline or server instance asks the slot manager to
 * create the slots. A build request from a slot checks and deducts the level 1 cost and places a
 * cave at that slot, and selling a cave reactivates its slot. Caves and slots whose range the hero
 * enters go into one list, which is sorted by distance to find the nearest; a nearest slot is
 * highlighted. When the hero reaches a destination, the nearest object's UI is opened once for
 * each change of nearest object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CavesAndSlotsHandler : MonoBehaviour
{
    public CavesManager cavesManager;

    public int caveFirstLevel = 1;

    public CaveSlotsManager caveSlotsManager;

    [HideInInspector]
    public GameObject caveSlotsHolder;

    [HideInInspector]
    public tk2dSpriteCollectionData mapCollectionData;

	[HideInInspector]
	public LevelManager levelManager;

	[HideInInspector]
	public PlayerCurrency playerCurrency;

	[HideInInspector]
	public MapObject[] caveSlotsData;

    /// <summary>
    /// Holds both cave and slot objects; destroyed and inactive entries are only removed when
    /// FindNearestToHero runs.
    /// </summary>
    List<GameObject> cavesAndSlotsInHeroRange = new List<GameObject>();

    GameObject nearestToHero;

    /// <summary>
    /// Set when a new nearest object is chosen and cleared when its UI is opened, so standing near
    /// the same object does not reopen its UI.
    /// </summary>
    bool shouldOpen;

    void Start()
    {
        // These are assigned and the event handlers attached before SetupCaveSlots runs at the end
        // of Start.
        caveSlotsManager.playerCurrency = playerCurrency;
        caveSlotsManager.levelManager = levelManager;
        caveSlotsManager.mapCollectionData = mapCollectionData;
        caveSlotsManager.OnBuildCave += OnBuildCave;
        caveSlotsManager.OnCaveSlotSpawned += OnCaveSlotSpawned;
        caveSlotsManager.OnCaveSlotUIOpened += OnCaveSlotUIOpened;
        caveSlotsManager.OnHeroEnterCaveSlotRange += OnHeroEnterCaveSlotRange;
        caveSlotsManager.OnHeroExitCaveSlotRange += OnHeroExitCaveSlotRange;
        caveSlotsManager.caveSlotsHolder = caveSlotsHolder;

        cavesManager.playerCurrency = playerCurrency;
        cavesManager.levelManager = levelManager;
        cavesManager.caveFirstLevel = caveFirstLevel;
        cavesManager.OnCaveBuilt += OnCaveBuilt;
        cavesManager.OnCaveSold += OnCaveSold;
        cavesManager.OnCaveUIClosed += OnCaveUIClosed;
        cavesManager.OnCaveUIOpened += OnCaveUIOpened;
        cavesManager.OnHeroEnterCaveRange += OnHeroEnterCaveRange;
        cavesManager.OnHeroExitCaveRange += OnHeroExitCaveRange;

        caveSlotsManager.caveSlotsData = caveSlotsData;
        // A connected client skips slot creation here; only an offline or server instance calls
        // SetupCaveSlots.
        if (Network.peerType == NetworkPeerType.Disconnected || Network.isServer)
        {
            caveSlotsManager.SetupCaveSlots();
        }
    }

    void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable means a disabled handler gets no
        // destination messages.
        Messenger<GameObject, Vector3>.AddListener("ReachedDestination", OnHeroReachedDestination);
    }

    void OnDisable()
    {
        Messenger<GameObject, Vector3>.RemoveListener("ReachedDestination", OnHeroReachedDestination);
    }

    void OnCaveSlotSpawned(CaveSlotController caveSlotController)
    {

    }

    void OnBuildCave(int caveSlotID, string caveKey)
    {
        // The broadcast happens on every peer, before the authority check below.
        Messenger<int, string>.Broadcast("EventCaveBuilding", caveSlotID, caveKey, MessengerMode.DONT_REQUIRE_LISTENER);

        if (Network.peerType == NetworkPeerType.Disconnected || Network.isServer)
        {
            Cave caveData = GameHandler.Instance.LevelManager.Config.GetCaveWithKey(caveKey);
            CaveLevel caveLevelData = caveData.GetLevel(1);

            // If the player cannot pay, the method returns with nothing deducted, no cave built
            // and the slot still active: for example, a cost of 100 with 90 held returns here.
            if (playerCurrency.GetCurrencyAmountForType(caveLevelData.CostType) < caveLevelData.CostAmount)
            {
                return;
            }

            playerCurrency.DeductCurrency(caveLevelData.CostType, caveLevelData.CostAmount);

            CaveSlotController caveSlotController = caveSlotsManager.GetCaveSlotWithID(caveSlotID);
            Vector3 buildPosition = caveSlotController.transform.position;
            // The cave is placed 25 units below the slot on the y axis.
            buildPosition.y -= 25;
            cavesManager.BuildCave(caveSlotID, buildPosition, caveKey);

            // BuildCave hands off to the construction manager, so the slot is deactivated now,
            // while the cave itself arrives later through OnCaveBuilt.
            caveSlotsManager.DeactivateCaveSlot(caveSlotID);
        }
    }

    void OnHeroEnterCaveSlotRange(CaveSlotController caveSlotController, Vector3 position)
    {
        // AddToInRange returns false for an object already listed, so a repeated enter event does
        // not re-sort the list.
        if (AddToInRange(caveSlotController.gameObject))
        {
            FindNearestToHero(position);
        }
    }

    void OnHeroExitCaveSlotRange(CaveSlotController caveSlotController, Vector3 position)
    {
        RemoveFromInRange(caveSlotController.gameObject);
    }

    void OnCaveSlotUIOpened(CaveSlotController caveSlotController)
    {
        // Opening a slot UI closes every cave UI, and OnCaveUIOpened does the reverse, so UIs of
        // both kinds are not open together.
        cavesManager.CloseAllActiveCaveUI();
    }

    void OnCaveSlotUIClosed(CaveSlotController caveSlotController)
    {

    }

    void OnCaveBuilt(CaveController caveController)
    {
        Messenger<int, CaveController>.Broadcast("EventCaveBuilt", caveController.CaveSlotId, caveController, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnHeroEnterCaveRange(CaveController caveController, Vector3 position)
    {
        if (AddToInRange(caveController.gameObject))
        {
            FindNearestToHero(position);
        }
    }

    void OnHeroExitCaveRange(CaveController caveController, Vector3 position)
    {
        RemoveFromInRange(caveController.gameObject);
    }

    void OnCaveSold(CaveController caveController)
    {
        // The slot is found by the sold cave's slot id, which is the key used when it was built.
        caveSlotsManager.ActivateCaveSlot(caveController.CaveSlotId);
    }

    void OnCaveUIOpened(CaveController caveController)
    {
        caveSlotsManager.CloseAllCaveSlotUI();
    }

    void OnCaveUIClosed(CaveController caveController)
    {

    }

    /// <summary>
    /// Returns true only when the object was newly added; a duplicate leaves the list unchanged and
    /// returns false.
    /// </summary>
    bool AddToInRange(GameObject go)
    {
        if (!cavesAndSlotsInHeroRange.Contains(go))
        {
            cavesAndSlotsInHeroRange.Add(go);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The slot is unhighlighted only if it was listed, but nearestToHero is cleared whenever it
    /// matches, and no new nearest object is chosen here.
    /// </summary>
    void RemoveFromInRange(GameObject go)
    {
        if (cavesAndSlotsInHeroRange.Contains(go))
        {
            cavesAndSlotsInHeroRange.Remove(go);

            if (go.GetComponent<CaveSlotController>() != null)
            {
                go.GetComponent<CaveSlotController>().UnHighlightCaveSlot();
            }
        }

        if (nearestToHero == go)
        {
            nearestToHero = null;
        }
    }

    void FindNearestToHero(Vector3 position)
    {
        // Destroyed objects compare equal to null in Unity and must be removed first, because
        // reading activeSelf on a destroyed object throws.
        cavesAndSlotsInHeroRange.RemoveAll(item => item == null);
        cavesAndSlotsInHeroRange.RemoveAll(item => !item.activeSelf);

        // Sorts in ascending order of distance to the hero position, so index 0 is the nearest:
        // objects at distances 7 and 3 end up as 3, then 7.
        cavesAndSlotsInHeroRange.Sort(delegate (GameObject x, GameObject y)
        {
            return Vector2DHelper.DistanceBetwenPoints(x.transform.position, position)
                .CompareTo(Vector2DHelper.DistanceBetwenPoints(y.transform.position, position));
        });


        // With an empty list, nearestToHero keeps its previous value.
        if (cavesAndSlotsInHeroRange.Count > 0)
        {
            GameObject nearestToHeroTemp = cavesAndSlotsInHeroRange[0];

            // Only a change of nearest object arms shouldOpen and highlights; a nearest cave is
            // not highlighted.
            if (nearestToHero != nearestToHeroTemp)
            {
                nearestToHero = nearestToHeroTemp;
                shouldOpen = true;

                if (nearestToHero.GetComponent<CaveSlotController>() != null)
                {
                    CaveSlotController caveSlotController = nearestToHero.GetComponent<CaveSlotController>();
                    caveSlotsManager.HiglightCaveSlot(caveSlotController.caveSlotId);
                }
                else if (nearestToHero.GetComponent<CaveController>() != null)
                {
                }
            }
        }
    }

    void OnHeroReachedDestination(GameObject hero, Vector3 position)
    {
        // The nearest object is recomputed from the destination position before any UI is opened.
        FindNearestToHero(position);

        if (nearestToHero != null && shouldOpen)
        {
            // Cleared before opening, so a slot whose build UI is already open also uses up this
            // opening.
            shouldOpen = false;

            if (nearestToHero.GetComponent<CaveController>() != null)
            {
                // Caves and slots are told through different message names, and SendMessage does
                // not fail if no component receives them.
                nearestToHero.SendMessage("OnCaveClickAndHeroInRange", SendMessageOptions.DontRequireReceiver);
                CaveController caveController = nearestToHero.GetComponent<CaveController>();
            }
            else if (nearestToHero.GetComponent<CaveSlotController>() != null)
            {
                CaveSlotController caveSlotController = nearestToHero.GetComponent<CaveSlotController>();
                if (!caveSlotController.isBuildUiOpen)
                {
                    caveSlotController.SendMessage("OnClickAndHeroInRange", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

}
