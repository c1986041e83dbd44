/*
 * Keeps the built caves in a dictionary keyed by slot id and passes their events on through its
 * Action fields. Building goes through the construction manager, and when it reports a finished
 * cave, CaveBuilt parents it under a "Caves" object, sizes its collider, fills its data from the
 * level config, registers it, subscribes to its events and raises OnCaveBuilt. Selling refunds the
 * current level's sell value on an offline or server instance, unhooks the cave, removes and
 * destroys it, then raises OnCaveSold. Awake must run before any cave is built, because it creates
 * the holder and the dictionary and subscribes to the construction manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CavesManager : MonoBehaviour
{
	GameObject cavesHolder;

	/// <summary>
	/// Key is CaveSlotId, so there is one cave per slot; Dictionary.Add in CaveBuilt throws if a
	/// slot already has a cave.
	/// </summary>
	Dictionary<int, CaveController> activeCaves;

	/// <summary>
	/// Every event is checked for null before it is raised, so having no subscribers is allowed.
	/// </summary>
	public System.Action<CaveController> OnCaveBuilt;
	public System.Action<CaveController> OnWillSellCave;
	public System.Action<CaveController> OnCaveSold;
	public System.Action<CaveController, Vector3> OnHeroEnterCaveRange;
	public System.Action<CaveController, Vector3> OnHeroExitCaveRange;
	public System.Action<CaveController> OnCaveUIOpened;
	public System.Action<CaveController> OnCaveUIClosed;
	public System.Action<CaveController, Vector3> OnCaveRallySet;
	public System.Action<CaveController> OnCaveRallyCancelled;
	public System.Action<CaveController> OnCaveRallyHide;
	public System.Action<CaveController> OnCaveUpgrade;

	public CaveUISoundController soundController;
	public CaveConstructionManager constructionManager;
	public LevelManager levelManager;

    [HideInInspector]
    public PlayerCurrency playerCurrency;

	public int caveFirstLevel = 1;

	void Awake()
	{
		cavesHolder = new GameObject("Caves");
		cavesHolder.transform.position = Vector3.zero;

		activeCaves = new Dictionary<int, CaveController>();

		constructionManager.OnCaveBuilt += CaveBuilt;
	}

	void Start()
	{
	}

	/// <summary>
	/// Returns null for an unknown slot id, whereas SetCaveRally, HideCaveRally, UpgradeCave and
	/// HideAttackRadiusPreview index the dictionary directly and throw KeyNotFoundException.
	/// </summary>
	public CaveController GetCaveWithID(int caveSlotID)
	{
		if(activeCaves.ContainsKey(caveSlotID))
		{
			return activeCaves[caveSlotID];
		}

		return null;
	}

	public void CloseAllActiveCaveUI()
	{
		foreach(CaveController caveController in activeCaves.Values)
		{
			caveController.Close();
		}
	}

	/// <summary>
	/// The cave is not registered here; it is registered in CaveBuilt when the construction manager
	/// reports the finished object.
	/// </summary>
	public void BuildCave(int caveSlotID, Vector3 position, string caveKey)
	{
		GameObject cavePrefab = levelManager.GetCavePrefab(caveKey);

		constructionManager.ConstructCave(caveSlotID, position, cavePrefab);
	}

	public GameObject BuildCaveInstant(int caveSlotID, Vector3 position, string caveKey, bool playAnimation = true)
	{
		GameObject cavePrefab = levelManager.GetCavePrefab(caveKey);

		return constructionManager.ConstructCaveInstant(caveSlotID, position, cavePrefab, playAnimation);
	}

	public void SetCaveRally(int caveSlotID, Vector3 position)
	{
		CaveController caveToSetRally = activeCaves[caveSlotID];
		caveToSetRally.SetRallyPosition(position);
	}

	public void HideCaveRally(int caveSlotID)
	{
		CaveController caveToHideRally = activeCaves[caveSlotID];
		caveToHideRally.HideRally();
	}

	public int UpgradeCave(int caveSlotID)
	{
		// Raises the level by one and returns the new value: a level 2 cave becomes 3 and 3 is
		// returned.
		CaveController caveToUpgrade = activeCaves[caveSlotID];
		caveToUpgrade.Level++;

		return caveToUpgrade.Level;
	}

    public void UpgradeCave(int caveSlotID, int level)
    {
        // Sets an absolute level instead of stepping up by one.
        CaveController caveToUpgrade = activeCaves[caveSlotID];
        caveToUpgrade.Level = level;
    }

	public void ShowCaveConstruction(int caveSlotID, Vector3 position)
	{
		constructionManager.ShowCaveConstruction(caveSlotID, position);
	}

	public void HideCaveConstruction(int caveSlotID)
	{
		constructionManager.HideCaveConstruction(caveSlotID);
	}

	public void HideAttackRadiusPreview(int caveSlotID)
	{
		CaveController caveController = activeCaves[caveSlotID];
		caveController.HideAttackRadiusPreview();
	}

	public void SellCave(int caveSlotID)
	{
		// An unknown slot id is ignored.
		if(!activeCaves.ContainsKey(caveSlotID))
		{
			return;
		}

		CaveController caveController = activeCaves[caveSlotID];

        // The refund uses the cave's current level, so an upgraded cave sells for that level's
        // SellAmount.
        CaveLevel caveData = caveController.CaveData.GetLevel(caveController.Level);

		// Only an offline or server instance adds the refund, but every instance that calls this
		// removes and destroys the cave.
		if(Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
		{
			playerCurrency.AddCurrency(caveData.SellType, caveData.SellAmount);
		}

		caveController.caveUpgrader.CaveUpgraderWillBeDestroyed();

		// Removes the UI, sell, rally and upgrade handlers that CaveBuilt attached.
		caveController.OnUIOpen -= OnCaveUIOpen;
		caveController.OnUIClose -= OnCaveUIClose;
		caveController.OnSellCave -= OnSellCave;
		caveController.OnCaveRallySet -= OnSetCaveRally;
		caveController.OnCaveRallyCancelled -= OnCancelCaveRally;
		caveController.OnCaveRallyHide -= OnHideCaveRally;
		caveController.OnUpgradeCave -= OnUpgradeCave;

		soundController.PlaySoldSound();

		// The entry is removed before OnCaveSold is raised, so listeners see the slot as free;
		// Unity delays Destroy until the end of the frame, so the controller can still be read in
		// the callback.
		activeCaves.Remove(caveController.CaveSlotId);
		Destroy(caveController.gameObject);

		if(OnCaveSold != null)
		{
			OnCaveSold(caveController);
		}
	}

	/// <summary>
	/// Removes and destroys the cave with no refund, no sound, no event removal and no OnCaveSold.
	/// </summary>
	public void DestroyCave(int caveSlotID)
	{
		if(!activeCaves.ContainsKey(caveSlotID))
		{
			return;
		}

		CaveController caveController = activeCaves[caveSlotID];
		activeCaves.Remove(caveSlotID);
		Destroy(caveController.gameObject);
	}

	void CaveBuilt(GameObject cave)
	{
		cave.transform.parent = cavesHolder.transform;

		// The config value sets the collider's x and y size, and the prefab's z size is kept.
		Vector2 caveColliderSize = levelManager.Config.Vector2ValueFromGameConfigKey("caveColliderSize");

		cave.GetComponent<BoxCollider>().size = new Vector3(caveColliderSize.x, caveColliderSize.y, cave.GetComponent<BoxCollider>().size.z);

		CaveController caveController = cave.GetComponent<CaveController>();
		activeCaves.Add(caveController.CaveSlotId, caveController);

        // Data is resolved in a chain: the cave config by cave key, then the warrior by
        // WarriorSpawnId, then the unit prefab by WarriorKey.
        caveController.CaveData = levelManager.Config.GetCaveWithKey(caveController.caveKey);
        caveController.UnitData = levelManager.Config.GetWarriorWithKey(caveController.CaveData.WarriorSpawnId);
        caveController.UnitPrefab = levelManager.GetUnitPrefab(caveController.UnitData.WarriorKey);

		// New caves always start at caveFirstLevel, and MaxLevel comes from the cave status's
		// MaxUpgradeId.
		caveController.Level = caveFirstLevel;
        caveController.PlayerCurrency = playerCurrency;
		caveController.soundController = soundController;
		caveController.WorldBounds = levelManager.CurrentMap.Layout.WorldBounds;
        caveController.UpgradeAmount = levelManager.MainCavemanData.UpgradeAmount;
        caveController.UpgradeRate = levelManager.MainCavemanData.UpgradeRate;

		CaveStatus caveStatus = levelManager.GetCaveStatusWithKey(caveController.caveKey);
		caveController.MaxLevel = caveStatus.MaxUpgradeId;

		caveController.OnHeroEnterCaveRange += HeroEnterCaveRange;
		caveController.OnHeroExitCaveRange += HeroExitCaveRange;
		caveController.OnUIOpen += OnCaveUIOpen;
		caveController.OnSellCave += OnSellCave;
		caveController.OnUIClose += OnCaveUIClose;
		caveController.OnCaveRallySet += OnSetCaveRally;
		caveController.OnCaveRallyCancelled += OnCancelCaveRally;
		caveController.OnCaveRallyHide += OnHideCaveRally;
		caveController.OnUpgradeCave += OnUpgradeCave;

        caveController.OpenUIIfHeroInRange(1.5f);

		// Spawning starts only on an offline or server instance, and a client only enables the
		// upgrader; both use the same 1.5 delay as the UI opening above.
		if(Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
		{
			caveController.StartSpawning(1.5f);
		}
		else if(Network.isClient)
		{
			caveController.EnableCaveUpgrader(1.5f);
		}

		if(OnCaveBuilt != null)
		{
			OnCaveBuilt(caveController);
		}
	}

	void HeroEnterCaveRange(CaveController caveController, Vector3 heroPosition)
	{
		if(OnHeroEnterCaveRange != null)
		{
			OnHeroEnterCaveRange(caveController, heroPosition);
		}
	}

	void HeroExitCaveRange(CaveController caveController, Vector3 heroPosition)
	{
		if(OnHeroExitCaveRange != null)
		{
			OnHeroExitCaveRange(caveController, heroPosition);
		}
	}

	void OnCaveUIOpen(CaveController caveController)
	{
		// Caves are compared by slot id, so every cave except the one that opened is closed.
		foreach(CaveController item in activeCaves.Values)
		{
			if(caveController.CaveSlotId != item.CaveSlotId)
			{
				item.Close();
			}
		}

		if(OnCaveUIOpened != null)
		{
			OnCaveUIOpened(caveController);
		}
	}

	void OnCaveUIClose(CaveController caveController)
	{
		if(OnCaveUIClosed != null)
		{
			OnCaveUIClosed(caveController);
		}
	}

	void OnSellCave(CaveController caveController)
	{
		// OnWillSellCave is raised on every peer before the sale, and the sale itself runs only
		// where the refund is allowed.
		if(OnWillSellCave != null)
		{
			OnWillSellCave(caveController);
		}

		if(Network.peerType == NetworkPeerType.Disconnected || Network.isServer)
		{
			SellCave(caveController.CaveSlotId);
		}
	}

	void OnSetCaveRally(CaveController caveController, Vector3 position)
	{
		if(OnCaveRallySet != null)
		{
			OnCaveRallySet(caveController, position);
		}
	}

	void OnCancelCaveRally(CaveController caveController)
	{
		if(OnCaveRallyCancelled != null)
		{
			OnCaveRallyCancelled(caveController);
		}
	}

	void OnHideCaveRally(CaveController caveController)
	{
		if(OnCaveRallyHide != null)
		{
			OnCaveRallyHide(caveController);
		}
	}

	void OnUpgradeCave(CaveController caveConroller)
	{
		if(OnCaveUpgrade != null)
		{
			OnCaveUpgrade(caveConroller);
		}
	}

}
