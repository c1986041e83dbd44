/*
 * Turns a flower patch into a limited trigger for loot drops. When a Hero-tagged collider enters
 * and the patch is not yet saved as collected, it drops loot. After OccurenceLimit drops, it
 * disables itself, records the collection in UserSaveData, saves, and raises OnCollected. When
 * OnDropLoot is set, it replaces the local drop so a network client can ask the server instead.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LootDropper))]
public class FlowerPatchController : MonoBehaviour
{
    /// <summary>
    /// The field is static, so it turns interaction on or off for every patch at once.
    /// </summary>
    public static bool EnableInteraction = true;
	
	public LootDropper lootDropper;

	public int FlowerPatchId;
	public int StageId;
	
	[HideInInspector]
	public UserSaveData userSaveData;
	
	public int FlowerReward;
	
	public int OccurenceLimit = 1;
	
	private int occurenceCounter;
	
	public Action OnDropLoot;
	public Action<FlowerPatchController> OnCollected;

	private BoxCollider boxCollider;
	
	private void Awake()
	{
		lootDropper = GetComponent<LootDropper>();
		boxCollider = GetComponent<BoxCollider>();
		// The collider stays off until Start has checked the save data, and userSaveData must be
		// assigned before Start runs.
		boxCollider.enabled = false;
	}
	
	private void Start()
	{
		if (userSaveData.HasCollectedFlowerPatch(StageId, FlowerPatchId))
		{
			boxCollider.enabled = false;
		}
		else
		{
			boxCollider.enabled = true;
		}

		// Stage 1 patches never become interactive, whatever the save data says.
		if (StageId == 1)
		{
			boxCollider.enabled = false;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if(!EnableInteraction){
			return;
		}
		
		if (collider.gameObject.CompareTag("Hero") && occurenceCounter < OccurenceLimit && !userSaveData.HasCollectedFlowerPatch(StageId, FlowerPatchId))
		{
			if (OnDropLoot != null)
			{
				OnDropLoot();
			}
			else
			{
				lootDropper.DropLoot();
			}
			
			occurenceCounter++;
			// With the default limit of 1, the first entry completes the patch.
			if (occurenceCounter == OccurenceLimit)
			{
				GetComponent<BoxCollider>().enabled = false;

				Messenger<int, int>.Broadcast("EventFlowerPatchCollected", StageId, FlowerPatchId, MessengerMode.DONT_REQUIRE_LISTENER);
				userSaveData.CollectFlowerPatch(StageId, FlowerPatchId);
				userSaveData.Save();
				
				if (OnCollected != null)
				{
					OnCollected(this);
				}
			}
		}
	}
}
