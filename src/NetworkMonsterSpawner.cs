/*
 * Mirrors the server's MonsterSpawner on the other peers by spawn id. The server turns spawner
 * events into packets carrying the spawn id. Receiving peers tag the network-instantiated monster
 * with that id, customize it by type and keep it in a list, then use the id to find it again for
 * activation, deactivation and removal. Spawn and removal messages are buffered so peers that join
 * later replay them, but activation changes are not.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkMonsterSpawner : MonoBehaviour 
{
	public MonsterSpawner monsterSpawner;

	/// <summary>
	/// Only ReceiveMonsterSpawned on receiving peers adds to this list; the server is not among the
	/// receivers, so its list stays empty.
	/// </summary>
	private List<GameObject> spawnedMonsters = new List<GameObject>();

	void OnEnable()
	{
		// Only a connected server listens to the spawner; clients rely on the incoming RPCs
		// instead.
		if(Network.isServer && Network.peerType != NetworkPeerType.Disconnected)
		{
			monsterSpawner.OnMonsterSpawned += OnMonsterSpawned;
			monsterSpawner.OnMonsterSetActive += OnMonsterSetActive;
			monsterSpawner.OnMonsterSetInactive += OnMonsterSetInactive;
			monsterSpawner.OnMonsterRemoved += OnMonsterRemoved;
		}
	}

	/// <summary>
	/// Removing handlers that were never added, as on clients, does nothing; removing the view's
	/// RPCs also drops the buffered spawn and removal calls.
	/// </summary>
	void OnDisable()
	{
		monsterSpawner.OnMonsterSpawned -= OnMonsterSpawned;
		monsterSpawner.OnMonsterSetActive -= OnMonsterSetActive;
		monsterSpawner.OnMonsterSetInactive -= OnMonsterSetInactive;
		monsterSpawner.OnMonsterRemoved -= OnMonsterRemoved;
        
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
	}


	private void OnMonsterSpawned(GameObject monster, int spawnId)
	{
		PacketWriter.BuildPacket(1);
		PacketWriter.AddInt(spawnId);
		// The monster's view id travels beside the packet so receivers can resolve the object that
		// was already instantiated.
		GetComponent<NetworkView>().SendPacket("ReceiveMonsterSpawned", RPCMode.OthersBuffered, 1, PacketWriter.PacketBytes, monster.GetComponent<NetworkView>().viewID);
	}

	private void OnMonsterSetActive(int spawnId)
	{
		PacketWriter.BuildPacket(1);
		PacketWriter.AddInt(spawnId);
		GetComponent<NetworkView>().RPC("ReceiveMonsterSetActive", RPCMode.Others, 1, PacketWriter.PacketBytes);
	}

	private void OnMonsterSetInactive(int spawnId)
	{
		PacketWriter.BuildPacket(1);
		PacketWriter.AddInt(spawnId);
		GetComponent<NetworkView>().RPC("ReceiveMonsterSetInactive", RPCMode.Others, 1, PacketWriter.PacketBytes);
	}

	private void OnMonsterRemoved(int spawnId)
	{
		PacketWriter.BuildPacket(1);
		PacketWriter.AddInt(spawnId);
		GetComponent<NetworkView>().RPC("ReceiveMonsterRemoved", RPCMode.OthersBuffered, 1, PacketWriter.PacketBytes);
	}

	[RPC]
	void ReceiveMonsterSpawned(int packetType, byte[] packet, NetworkViewID viewId)
	{
		// Since we have instantiated an object, let's add them to the list
		NetworkView monsterView = NetworkView.Find(viewId);
		PacketReader.ReadPacket(packet);
		int spawnId = PacketReader.ReadInt();

		GameObject go = monsterView.gameObject;

		go.GetComponent<MonsterPrefabId>().MonsterSpawnId = spawnId;

		MonsterTypeData monsterType = go.GetComponent<MonsterTypeData>();

		// Monster types other than Flying and Ground get no map customization.
		if(monsterType.Type == MonsterTypeData.MonsterType.Flying)
			monsterSpawner.mapObjectCustomization.Customize(MapObjectCategory.MonsterFlying, go);
		else if(monsterType.Type == MonsterTypeData.MonsterType.Ground)
			monsterSpawner.mapObjectCustomization.Customize(MapObjectCategory.MonsterGround, go);


		spawnedMonsters.Add(go);
	}

	[RPC]
	void ReceiveMonsterSetActive(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		int spawnId = PacketReader.ReadInt();
		// Picks the first tracked monster with this spawn id; an unknown id changes nothing.
		GameObject go = spawnedMonsters.Find(item => item.GetComponent<MonsterPrefabId>().MonsterSpawnId == spawnId);
		if(go != null)
		{
			go.SetActive(true);
		}
	}

	[RPC]
	void ReceiveMonsterSetInactive(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		int spawnId = PacketReader.ReadInt();
		GameObject go = spawnedMonsters.Find(item => item.GetComponent<MonsterPrefabId>().MonsterSpawnId == spawnId);
		// Before it is deactivated, the monster is moved to (-30, -30) with its z kept, stripped
		// of effects and restored to full health, so a later reactivation starts from that state.
		if(go != null)
		{
			// Kind of a hack
			go.transform.position = new Vector3(-30, -30, go.transform.position.z);

			// These are hacks for the monsters.  These processes must be independent by the monster!
			go.GetComponent<EffectsController>().RemoveAllEffects();
			go.GetComponent<Health>().RecoverFullHealth();

			go.SetActive(false);
		}
	}

	[RPC]
	void ReceiveMonsterRemoved(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		int spawnId = PacketReader.ReadInt();
		// If no monster matches, Find returns null and Remove removes nothing.
		GameObject go = spawnedMonsters.Find(item => item.GetComponent<MonsterPrefabId>().MonsterSpawnId == spawnId);
		spawnedMonsters.Remove(go);
	}
}
