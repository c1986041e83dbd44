using UnityEngine;

public class WaypointCollider : MonoBehaviour
{
	public const string EVENT_MONSTER_ENTERED_COMBAT_ZONE = "savethecave.event.waypointcollider.enteredcombatzone";
	
	public BoxCollider boxCollider; // use this in case we ever want to change the collider to monster type's size
	public System.Action<Vector3> OnBoxColliderUpdated;

	private string currentMonsterKey = string.Empty;

	private void Start ()
	{
	
	}

	private void Update ()
	{
	
	}

	/// <summary>
	/// Resizes the trigger and passes the new size to any subscriber; with no subscriber the resize
	/// still happens.
	/// </summary>
	public void UpdateColliderSize(Vector3 size)
	{
		boxCollider.size = size;

		if (OnBoxColliderUpdated != null)
		{
			OnBoxColliderUpdated(size);
		}
	}

	/// <summary>
	/// Never tag a Waypoint as Monster
	/// </summary>
	/// <param name="other"></param>
	private void OnTriggerEnter(Collider other)
	{
		MonsterPrefabId monsterPrefabIdComponent = other.gameObject.GetComponent<MonsterPrefabId>();
		if (monsterPrefabIdComponent != null)
		{
			string entryMonsterKey = monsterPrefabIdComponent.MonsterKey; 
			// Only a change of monster key broadcasts, so a wave whose monsters share one key is
			// reported once, on its first monster to reach the zone; a later wave with a different
			// key reports again.
			if (!entryMonsterKey.Equals(currentMonsterKey))
			{
				Messenger<string>.Broadcast("EventWaveEnteredCombatZone", entryMonsterKey, MessengerMode.DONT_REQUIRE_LISTENER);
				Messenger<GameObject>.Broadcast(EVENT_MONSTER_ENTERED_COMBAT_ZONE, other.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
				currentMonsterKey = entryMonsterKey;
			}
			
		}
	}
}
