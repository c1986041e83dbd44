/*
 * Mirrors one wave indicator across a session that uses Unity's legacy networking. On the peer
 * that owns the NetworkView, the indicator controller's callbacks are routed to sender methods,
 * and each sender issues an RPC. On the other peers, the matching Receive method applies the same
 * change to the local copy. A start-wave press is packed into a byte packet and sent to every
 * peer, and each peer raises a Messenger event when it arrives. The server also starts a
 * one-per-second countdown that all peers receive as a force-start event; every hook-up is skipped
 * while offline.
 */
using UnityEngine;
using System;
using System.Collections;

public class NetworkWaveIndicatorController : MonoBehaviour {

	/// <summary>
	/// Raised with this indicator's GameObject after a received identification update has been
	/// applied, so listeners get an indicator whose ids are already set.
	/// </summary>
	public const String EventNetworkWaveIndicatorInstantiated = "EventNetworkWaveIndicatorInstantiated";
	/// <summary>
	/// Raised on each peer with the pressing player and the wave identification, every time a
	/// start-wave press RPC arrives.
	/// </summary>
	public const String EventNetworkStartButtonPressed = "EventNetworkStartButtonPressed";	
	/// <summary>
	/// Raised on every peer with the remaining seconds, once per tick of the server countdown.
	/// </summary>
	public const String EventNetworkForceStartWave = "EventNetworkForceStartWave";

	public WaveIndicatorController waveIndicatorController;
	public SpawnWaveButton spawnWaveButton;
	/// <summary>
	/// Set when the server starts its countdown, so later presses cannot start a second one;
	/// nothing here resets it.
	/// </summary>
	bool timerStarted = false;
	/// <summary>
	/// Read once in Start; receivers spawn a pebble reward for a press only if the indicator was
	/// not paused at that moment.
	/// </summary>
	bool shouldSpawnReward = false;
	
	/// <summary>
	/// Unity calls this when the object is network-instantiated. Only the owning peer subscribes
	/// the outgoing senders, so only the owner broadcasts indicator changes.
	/// </summary>
	void OnNetworkInstantiate (NetworkMessageInfo info)
	{
		// It is ok to check the peerType prior to StartServer or Connect
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			// We are offline
			return;
		}

		if (GetComponent<NetworkView>().isMine)
		{
			waveIndicatorController.OnIdentificationSet += this.OnIdentificationSet;
			waveIndicatorController.OnPositionAdjusted += this.OnPositionAdjusted;
			waveIndicatorController.OnArrowAngleAdjusted += this.OnArrowAngleAdjusted;
			waveIndicatorController.OnIconSpriteUpdated += this.OnIconSpriteUpdated;
			waveIndicatorController.OnArrivalTimeUpdated += this.OnArrivalTimeUpdated;
			waveIndicatorController.OnSetActive += this.OnSetActive;
			waveIndicatorController.OnStartProgressAnimation += this.OnStartProgressAnimation;
			waveIndicatorController.OnStopProgressAnimation += this.OnStopProgressAnimation;
 		}
		else
		{
		}

		// This runs on owners and non-owners alike, so a press on any connected peer sends the
		// press RPC.
		spawnWaveButton.OnStartWaveButtonPressed += this.OnStartWaveButtonPressed;
	}

	/// <summary>
	/// Uses = instead of +=, so the delegates set in OnNetworkInstantiate are replaced rather than
	/// stacked when the object is re-enabled.
	/// </summary>
	void OnEnable()
	{
		// It is ok to check the peerType prior to StartServer or Connect
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			// We are offline
			return;
		}
		if (GetComponent<NetworkView>().isMine)
		{
			waveIndicatorController.OnIdentificationSet = OnIdentificationSet;
			waveIndicatorController.OnPositionAdjusted = OnPositionAdjusted;
			waveIndicatorController.OnArrowAngleAdjusted = OnArrowAngleAdjusted;
			waveIndicatorController.OnIconSpriteUpdated = OnIconSpriteUpdated;
			waveIndicatorController.OnArrivalTimeUpdated = OnArrivalTimeUpdated;
			waveIndicatorController.OnSetActive = OnSetActive;
			waveIndicatorController.OnStartProgressAnimation = OnStartProgressAnimation;
			waveIndicatorController.OnStopProgressAnimation = OnStopProgressAnimation;
		}
	}

	void OnDisable()
	{
		// It is ok to check the peerType prior to StartServer or Connect
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			// We are offline
			return;
		}
		if (GetComponent<NetworkView>().isMine)
		{
			// Clearing the callbacks stops a disabled indicator from sending further RPCs.
			waveIndicatorController.OnIdentificationSet = null;
			waveIndicatorController.OnPositionAdjusted = null;
			waveIndicatorController.OnArrowAngleAdjusted = null;
			waveIndicatorController.OnIconSpriteUpdated = null;
			waveIndicatorController.OnIconSpriteUpdated = null;
			waveIndicatorController.OnArrivalTimeUpdated = null;
			waveIndicatorController.OnSetActive = null;
			waveIndicatorController.OnStartProgressAnimation = null;
			waveIndicatorController.OnStopProgressAnimation = null;
			
			// Removes the RPC calls buffered for this view, so peers that join later do not replay
			// them.
			Network.RemoveRPCs (GetComponent<NetworkView>().viewID);
		}
	}

	void Start ()
	{
		// Later changes to Paused do not reach shouldSpawnReward.
		shouldSpawnReward = !waveIndicatorController.Paused;
	}

	/// <summary>
	/// The senders target only Others, because the owner has already applied the change locally.
	/// </summary>
	void OnIdentificationSet(WaveIndicatorID identification)
	{
		GetComponent<NetworkView>().RPC("ReceiveIdentificationUpdate", RPCMode.Others, identification.waveId, identification.subWaveId);
	}

	void OnPositionAdjusted (Vector3 position)
	{
		GetComponent<NetworkView>().RPC("ReceivePositionAdjustment", RPCMode.Others, position);
	}
	
	void OnArrowAngleAdjusted (float angle, Vector3 axis)
	{
		GetComponent<NetworkView>().RPC("ReceiveArrowAngleAdjustment", RPCMode.Others, angle, axis);
	}

	void OnIconSpriteUpdated (string iconKey)
	{
		GetComponent<NetworkView>().RPC("ReceiveIconSpriteUpdate", RPCMode.Others, iconKey);
	}

	void OnArrivalTimeUpdated (float time)
	{
		GetComponent<NetworkView>().RPC("ReceiveArrivalTimeUpdate", RPCMode.Others, time);
	}

	void OnSetActive(bool value)
	{
		GetComponent<NetworkView>().RPC("ReceiveSetActive", RPCMode.Others, value);
	}

	void OnStartProgressAnimation()
	{
		GetComponent<NetworkView>().RPC("ReceiveStartProgressAnimation", RPCMode.Others);
	}

	void OnStopProgressAnimation()
	{
		GetComponent<NetworkView>().RPC("ReceiveStopProgressAnimation", RPCMode.Others);
	}

	void OnStartTimerForFirstWave(System.Int32 time)
	{
		// Sent to All, so the server itself also raises the force-start event.
		GetComponent<NetworkView>().RPC("ReceiveStartTimerForFirstWave", RPCMode.All, time);
	}

	/// <summary>
	/// Packet layout is waveId, subWaveId, then automaticStartWaveTime, and
	/// ReceiveStartWaveButtonPressed reads them in this order. RPCMode.All plus Network.player lets
	/// the pressing peer handle its own press.
	/// </summary>
	void OnStartWaveButtonPressed(WaveIndicatorID identification, float automaticStartWaveTime)
	{
		//Serialize float.
		PacketWriter.BuildPacket(6);
		PacketWriter.AddInt(identification.waveId);
		PacketWriter.AddInt(identification.subWaveId);
		PacketWriter.AddFloat(automaticStartWaveTime);
		GetComponent<NetworkView>().RPC("ReceiveStartWaveButtonPressed", RPCMode.All, Network.player, PacketWriter.PacketBytes);
	}

	[RPC]
	void ReceiveIdentificationUpdate (int waveId, int subwaveId)
	{
		waveIndicatorController.SetIdentification (waveId, subwaveId);

		Messenger<GameObject>.Broadcast(EventNetworkWaveIndicatorInstantiated, gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	[RPC]
	void ReceivePositionAdjustment (Vector3 position)
	{
		waveIndicatorController.AdjustPosition(position);
	}

	[RPC]
	void ReceiveArrowAngleAdjustment (float angle, Vector3 axis)
	{
		waveIndicatorController.AdjustArrowAngle(angle, axis);
	}

	[RPC]
	void ReceiveIconSpriteUpdate (string iconKey)
	{
		waveIndicatorController.UpdateIconSprite (iconKey);
	}

	[RPC]
	void ReceiveArrivalTimeUpdate (float time) 
	{
		// Assigned as a property, where the other receivers call methods on the controller.
		waveIndicatorController.WaveArrivalTime = time;
	}

	[RPC]
	void ReceiveSetActive (bool value)
	{
		waveIndicatorController.SetActive (value);
	}

	[RPC]
	void ReceiveStartProgressAnimation()
	{
		waveIndicatorController.StartProgressAnimation();
	}

	[RPC]
	void ReceiveStopProgressAnimation()
	{
		waveIndicatorController.StopProgressAnimation();
	}

	[RPC]
	void ReceiveStartTimerForFirstWave(int time)
	{
		Messenger<int>.Broadcast(EventNetworkForceStartWave, time, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	[RPC]
	void ReceiveStartWaveButtonPressed(NetworkPlayer player, byte[] packet)
	{
		// The reads must follow the write order. Reading both ints here leaves the reader
		// positioned at the float, which the server reads only when it starts the timer.
		PacketReader.ReadPacket(packet);
		WaveIndicatorID identification = new WaveIndicatorID(PacketReader.ReadInt(), PacketReader.ReadInt());
		Messenger<NetworkPlayer, WaveIndicatorID>.Broadcast(EventNetworkStartButtonPressed, player, identification, MessengerMode.DONT_REQUIRE_LISTENER);

		if (shouldSpawnReward)
		{
			// Runs on every receiving peer for every press, as long as the indicator was unpaused
			// at Start.
			spawnWaveButton.SpawnPebbleReward();
		}

		// Runs only on the server, at most once, and only if a client is connected. A press with
		// no clients leaves timerStarted false, so a later press can still start the countdown.
		if (!timerStarted && Network.isServer)
		{
			if (Network.connections.Length > 0)
			{
				timerStarted = true;
				// The cast truncates the float toward zero, so 10.7 gives a 10-second countdown.
				StartCoroutine("WaveStartTimer", (int)PacketReader.ReadFloat());
			}
		}
	}

	/// <summary>
	/// For time 3, it sends 2, 1 and 0 after the first, second and third seconds, then ends. A time
	/// of 0 or less sends nothing.
	/// </summary>
	IEnumerator WaveStartTimer(int time)
	{
		while (time > 0)
		{
			time--;
			yield return new WaitForSeconds(1);
			OnStartTimerForFirstWave(time);
		}
	}
}
