/*
 * Relays wave indicator events between peers. On the server, Awake subscribes to the handler's
 * show, hide, reactivate and spawn-reward callbacks and forwards each one to the other peers as an
 * RPC. On a client, it listens instead for the instantiation event from
 * NetworkWaveIndicatorController. It keeps each announced indicator object, so a reactivation RPC
 * can find the local copy by its view ID. Every peer also forwards the wave-started Messenger
 * event to the others, and they hide their indicator when it arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NetworkWaveIndicatorHandler : MonoBehaviour
{
	public WaveIndicatorHandler waveIndicatorHandler;
	/// <summary>
	/// Client-side list of indicator objects, kept free of duplicates and searched by view ID when
	/// a reactivation arrives.
	/// </summary>
	List<GameObject> waveIndicatorInstances = new List<GameObject>();
	/// <summary>
	/// True only on clients; it tells OnEnable and OnDisable that this component owns the
	/// instantiation listener.
	/// </summary>
	bool listenerAdded = false;

	void Awake ()
	{
		// The peer type is read only in Awake, so a component awakened while disconnected
		// subscribes to neither side.
		if (Network.peerType == NetworkPeerType.Server)
		{
			waveIndicatorHandler.OnShowWaveIndicator += this.OnShowWaveIndicator;
			waveIndicatorHandler.OnHideWaveIndicator += this.OnHideWaveIndicator;
			waveIndicatorHandler.OnWaveIndicatorReactivated += this.OnWaveIndicatorReactivated;
			waveIndicatorHandler.OnStartSpawnReward += this.OnStartSpawnReward;
		}
		else if (Network.peerType == NetworkPeerType.Client)
		{
			Messenger<GameObject>.AddListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
			listenerAdded = true;
		}
	}

	void OnEnable ()
	{
		Messenger.AddListener("EventNetworkWaveStarted", this.OnNetworkWaveStarted);
		if (listenerAdded)
		{
			// Removing before adding keeps a single registration when the component is re-enabled
			// after Awake has already added one.
			Messenger<GameObject>.RemoveListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
			Messenger<GameObject>.AddListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
		}
	}

	void OnDisable()
	{
		Messenger.RemoveListener("EventNetworkWaveStarted", this.OnNetworkWaveStarted);
		if (listenerAdded)
		{
			Messenger<GameObject>.RemoveListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
		}
	}

	void OnShowWaveIndicator(Wave waveData)
	{
		// The Wave is turned into a string by DataSerializer so it can travel as an RPC argument.
		GetComponent<NetworkView>().RPC("ReceiveShowWaveIndicatorCall", RPCMode.Others, DataSerializer.SerializeData(waveData));
	}

	void OnHideWaveIndicator()
	{
		GetComponent<NetworkView>().RPC("ReceiveHideWaveIndicatorCall", RPCMode.Others);
	}

	void OnStartSpawnReward(Vector3 location, float remainingTime)
	{
		GetComponent<NetworkView>().RPC("ReceiveStartSpawnReward", RPCMode.Others, location, remainingTime);
	}

	void OnWaveIndicatorReactivated(GameObject waveIndicatorInstance)
	{
		// Sends the view ID rather than the object, because each receiver looks up its own copy by
		// that ID.
		GetComponent<NetworkView>().RPC("ReceiveReactivateWaveIndicator", RPCMode.Others, waveIndicatorInstance.GetComponent<NetworkView>().viewID);
	}


	void OnNetworkWaveStarted()
	{
		GetComponent<NetworkView>().RPC("ReceiveNetworkWaveStarted", RPCMode.Others);
	}

	void OnWaveIndicatorInstantiated (GameObject waveIndicatorInstance)
	{
		// The same indicator is announced on every identification update, so the list skips
		// repeats. AddWaveIndicatorObject is still called each time.
		if (!waveIndicatorInstances.Contains(waveIndicatorInstance))
		{
			waveIndicatorInstances.Add(waveIndicatorInstance);
		}
		waveIndicatorHandler.AddWaveIndicatorObject(waveIndicatorInstance);
	} 


	[RPC]
	void ReceiveNetworkWaveStarted()
	{
		waveIndicatorHandler.HideWaveIndicator();
	}

	[RPC]
	void ReceiveShowWaveIndicatorCall(string serializedWaveData)
	{
		Wave waveData = DataSerializer.DeserializeData<Wave>(serializedWaveData);
	}

	[RPC]
	void ReceiveHideWaveIndicatorCall()
	{
		waveIndicatorHandler.HideWaveIndicator();
	}

	[RPC]
	void ReceiveStartSpawnReward(Vector3 location, float remainingTime)
	{
		waveIndicatorHandler.StartSpawnReward(location, remainingTime);
	}

	[RPC]
	void ReceiveReactivateWaveIndicator(NetworkViewID viewId)
	{
		// The first object whose view ID matches is activated. An unknown ID changes nothing.
		foreach (GameObject waveIndicatorInstance in waveIndicatorInstances)
		{
			if (waveIndicatorInstance.GetComponent<NetworkView>().viewID == viewId)
			{
				waveIndicatorInstance.GetComponent<WaveIndicatorController>().SetActive(true);
				break;
			}
		}
	}
}
