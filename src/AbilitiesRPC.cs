/*
 * Sends and receives item-ability casts between networked peers. A local activation event is
 * turned into a packet holding the ability key, the serialized status and the location, and it is
 * sent to the other peers. The receiving side reads the fields back in the same order and raises
 * OnItemAbilityCastReceived. In an offline game the component disables itself.
 */
using UnityEngine;
using System;

public class AbilitiesRPC : MonoBehaviour {
	
	public AbilitiesMultiplayerHandler abilitiesMultiplayerHandler;
	public Action<string, ItemAbilityStatus, Vector3> OnItemAbilityCastReceived;
	
	void Start() {
		// OnEnable has already added the listener by now, and disabling runs OnDisable, which
		// removes it again, so nothing is sent offline.
		if(Network.peerType == NetworkPeerType.Disconnected) {
			this.enabled = false;
		}
	}
	
	void OnEnable() {
		Messenger<string, ItemAbilityStatus, Vector3>.AddListener("savethecave.event.item.ability.activated", OnItemAbilityCast);
	}
	
	void OnDisable() {
		if (Network.peerType == NetworkPeerType.Server) {
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		}

		Messenger<string, ItemAbilityStatus, Vector3>.RemoveListener("savethecave.event.item.ability.activated", OnItemAbilityCast);
	}
	
	void OnItemAbilityCast(string itemAbilityKey, ItemAbilityStatus abilityStatus, Vector3 location) {
		string itemAbilityStatus = DataSerializer.SerializeData(abilityStatus);
		
		// Fields are written as key, status, location. ReceiveItemAbilityCast must read them in
		// this exact order.
		PacketWriter.BuildPacket(4);
		PacketWriter.AddString(itemAbilityKey);
		PacketWriter.AddString(itemAbilityStatus);
		PacketWriter.AddVector3(location);
		
		GetComponent<NetworkView>().SendPacket("ReceiveItemAbilityCast", RPCMode.Others, 4, PacketWriter.PacketBytes);
	}
	
	[RPC]
	void ReceiveItemAbilityCast(int packetType, byte[] packet) {
		PacketReader.ReadPacket(packet);
		
		string itemAbilityKey = PacketReader.ReadString();
		string itemAbilityStatusString = PacketReader.ReadString();
		ItemAbilityStatus status = DataSerializer.DeserializeData<ItemAbilityStatus>(itemAbilityStatusString);
		Vector3 location = PacketReader.ReadVector3();
		
		// With no subscriber attached, a received cast is read and then dropped.
		if(OnItemAbilityCastReceived != null) {
			OnItemAbilityCastReceived(itemAbilityKey, status, location);
		}
	}
}
