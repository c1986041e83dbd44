/*
 * Relays one GodAbilityController's casts and cooldown changes over Unity's legacy networking.
 * When connected, it takes over the controller's cast callback, and on the server also its
 * cooldown callbacks. A cast is packed and sent to the server, which marks it as cast and
 * rebroadcasts the same packet to all peers, and each peer then runs CastAbility locally. The time
 * since the cast is synced through the network view, and clients use it to shorten their cooldown
 * after a cast.
 */
using UnityEngine;
using System.Collections;

public class NetworkGodAbilityController : MonoBehaviour {
	public GodAbilityController godAbilityController;

	private bool didCastAbility;
	private float timePastSinceCast;
	
	void OnEnable() {
		if (Network.peerType == NetworkPeerType.Disconnected) {
			return;
		}
		
		// Direct assignment replaces any handler the controller already had; OnDisable clears all
		// three whatever the peer type.
		godAbilityController.OnGodAbilityCast = OnGodAbilityCast;
		
		if (Network.isServer) {
			godAbilityController.OnCooldownReduced = OnCooldownReduced;
			godAbilityController.OnCooledDown = OnCooledDown;
		}
	}

	void OnDisable() {
		godAbilityController.OnGodAbilityCast = null;
		godAbilityController.OnCooldownReduced = null;
		godAbilityController.OnCooledDown = null;
	}
	
	void Update() {
		// Counts only between a server-accepted cast and the end of the cooldown; the value is
		// streamed to clients.
		if (didCastAbility) {
			timePastSinceCast += Time.deltaTime;
		}
	}
	
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
		if (stream.isWriting) {
			// Serialize with ref both writes and reads, so the writing and reading branches must
			// serialize the same single float.
			float timeSpan = timePastSinceCast;
			stream.Serialize(ref timeSpan);
		} else {
			float timeSpan = 0.0f;
			stream.Serialize(ref timeSpan);
			
			timePastSinceCast = timeSpan;
		}
	}

	private void OnGodAbilityCast(string godAbilityKey, Vector3 targetPosition, GodAbilityUpgrade abilityData) {
		string serializedString = DataSerializer.SerializeData(abilityData);
		
		PacketWriter.BuildPacket(PacketType.GodAbilityCast);
		PacketWriter.AddVector3(targetPosition);
		PacketWriter.AddString(serializedString);
		
		if (Network.isServer) {
			// The server does not send an RPC to itself and calls its receiver directly with the
			// built packet.
			this.ReceiveGodAbilityCastReady((int)PacketType.GodAbilityCast, PacketWriter.PacketBytes);
		} else {
			GetComponent<NetworkView>().SendPacket("ReceiveGodAbilityCastReady", RPCMode.Server, (int)PacketType.GodAbilityCast, PacketWriter.PacketBytes);	
		}
	}

	private void OnCooldownReduced(string godAbilityKey, float reduceTime) {
		PacketWriter.BuildPacket(PacketType.GodAbilityCast);
		PacketWriter.AddFloat(reduceTime);
		
		GetComponent<NetworkView>().SendPacket("ReceiveCooldownReduction", RPCMode.Others, (int)PacketType.GodAbilityCast, PacketWriter.PacketBytes);
	}
	
	private void OnCooledDown() {
		didCastAbility = false;
		timePastSinceCast = 0f;
	}
	
	#region //==================RPC_METHOD==================
	[RPC]
	private void ReceiveGodAbilityCastReady(int packetType, byte[] packet) {		
		PacketReader.ReadPacket(packet);

		Vector3 targetPosition = PacketReader.ReadVector3();		
		string serializedString = PacketReader.ReadString();

		didCastAbility = true;
		
		GetComponent<NetworkView>().SendPacket("ReceiveGodAbilityCast", RPCMode.All, packetType, packet);
	}

	[RPC]
	private void ReceiveGodAbilityCast(int packetType, byte[] packet) {
		PacketReader.ReadPacket(packet);
		Vector3 targetPosition = PacketReader.ReadVector3();		
		string serializedString = PacketReader.ReadString();
		GodAbilityUpgrade abilityData = DataSerializer.DeserializeData<GodAbilityUpgrade>(serializedString);
		
		godAbilityController.CastAbility(targetPosition, abilityData);
		
		if (Network.isClient) {
			// Waits until the end of the frame, then shortens the cooldown by the elapsed time
			// synced from the server.
			StartCoroutine("coReduceCooldown");
		}
	}
	
	private IEnumerator coReduceCooldown() {
		yield return new WaitForEndOfFrame();
		godAbilityController.ReduceCooldown(this.timePastSinceCast);
	}

	[RPC]
	private void ReceiveCooldownReduction(int packetType, byte[] packet) {
		PacketReader.ReadPacket(packet);
		float time = PacketReader.ReadFloat();
		
		godAbilityController.ReduceCooldown(time);
	}
	#endregion
}
