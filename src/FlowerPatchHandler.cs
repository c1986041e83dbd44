/*
 * Builds flower patches from the children of the scene object named FlowerSprites, using each
 * child's index as its patch id. Children already saved as collected are destroyed. Each of the
 * others gets a FlowerPatchController whose LootDropper drops only flowers worth the configured
 * reward, plus network components when connected. Kept controllers go into flowerPatchControllers,
 * which NetworkFlowerPatchHandler reads after OnFlowerPatchesInitialized, and each is removed and
 * destroyed once collected.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class FlowerPatchHandler : MonoBehaviour
{
	public int stageId;
	
	public MapLootDropper mapLootDropper;

	public CavemanConfigXML cavemanConfig;
	
	[HideInInspector]
	public UserSaveData userSaveData;

	[HideInInspector]
	public List<FlowerPatchController> flowerPatchControllers = new List<FlowerPatchController>();

	public Action OnFlowerPatchesInitialized;

	private void Start()
	{
		InitializeFlowerPatches();
	}

	private void OnDestroy()
	{
		flowerPatchControllers.Clear();
	}

	private void InitializeFlowerPatches()
	{
		GameObject flowerPatchContainer = GameObject.Find("FlowerSprites");

		// With no children, nothing is built and OnFlowerPatchesInitialized is never raised.
		if (flowerPatchContainer.transform.childCount > 0)
		{
			Loot flowerLootData = cavemanConfig.GetLoot("flower");
			// Flowers thrown from patches use an x force of 100 to 250 and a y force of 100 to
			// 500, replacing the ranges from the config.
			flowerLootData.MonsterForceXRange = new ForceRange(100, 250);
			flowerLootData.MonsterForceYRange = new ForceRange(100, 500);
			
			Loot pebbleLootData = cavemanConfig.GetLoot("pebble");
			
			List<GameObject> toDelete = new List<GameObject>();

			for (int i = 0; i < flowerPatchContainer.transform.childCount; i++)
			{
				GameObject child = flowerPatchContainer.transform.GetChild(i).gameObject;
				if (userSaveData.HasCollectedFlowerPatch(stageId, i))
				{
					toDelete.Add(child);
				}
				else
				{
					// AddComponent runs Awake at once, and RequireComponent makes Unity add a
					// LootDropper, so controller.lootDropper is ready below. Start runs later,
					// after userSaveData has been assigned here.
					FlowerPatchController controller = child.AddComponent<FlowerPatchController>();
					
					controller.OnCollected += new Action<FlowerPatchController>(OnFlowerPatchCollected);
					
					controller.StageId = stageId;
					controller.FlowerPatchId = i;
					// The reward is looked up by the child's name, while the patch id comes from
					// its index.
					controller.FlowerReward = cavemanConfig.GetFlowerPatchWithId(child.name).DropAmount;
					controller.userSaveData = userSaveData;
					
					var lootDropper = controller.lootDropper;
					// The whole allocation goes to flowers, and the magnet is off for these drops.
					lootDropper.disablePebbleDrop = true;
					lootDropper.disableFlowerDrop = false;
					lootDropper.PebbleAllocation = 0;
					lootDropper.FlowerAllocation = 100;
					lootDropper.FlowerDropValue = controller.FlowerReward;
					lootDropper.enableMagnet = false;
					lootDropper.mapLootDropper = mapLootDropper;
					lootDropper.flowerLootData = flowerLootData;
					lootDropper.pebbleLootData = pebbleLootData;

					if (Network.peerType != NetworkPeerType.Disconnected)
					{
						// The NetworkView lets NetworkFlowerPatchController send and receive RPCs,
						// and NetworkFlowerPatchHandler assigns its view id.
						NetworkFlowerPatchController networkController = child.AddComponent<NetworkFlowerPatchController>();
						networkController.flowerPatchController = controller;
						child.AddComponent(typeof(NetworkView));
					}
					
					flowerPatchControllers.Add(controller);
				}
			}
			
			while (toDelete.Count > 0)
			{
				GameObject obj = toDelete[0];
				toDelete.RemoveAt(0);
				Destroy(obj);
			}

			if (OnFlowerPatchesInitialized != null)
			{
				OnFlowerPatchesInitialized();
			}
		}
	}
	
	private void OnFlowerPatchCollected(FlowerPatchController flowerPatch)
	{
		// This keeps flowerPatchControllers limited to patches still in play, which the network id
		// lookup searches.
		flowerPatchControllers.Remove(flowerPatch);
		flowerPatch.OnCollected -= new Action<FlowerPatchController>(OnFlowerPatchCollected);
		Destroy(flowerPatch.gameObject);
	}
}
