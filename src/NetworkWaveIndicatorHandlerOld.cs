/*
 * Relays events of the older wave indicator handler, which tracks a single indicator instance. On
 * the server, wave data updates are sent buffered to all peers, and reactivation and hide are sent
 * to the others. On a client, the local handler component is disabled, and the indicator announced
 * by NetworkWaveIndicatorController's event is stored and passed to the handler. The wave-started
 * Messenger event is forwarded to the other peers, which then hide the next-wave popup.
 */
using UnityEngine;

public class NetworkWaveIndicatorHandlerOld : MonoBehaviour {

	public WaveIndicatorHandlerOld waveIndicatorHandler;
	/// <summary>
	/// Holds only the most recently announced indicator; each new announcement replaces it.
	/// </summary>
	GameObject waveIndicatorInstance;
	bool listenerAdded;
	
	void Awake ()
	{
		if (Network.peerType == NetworkPeerType.Server)
		{
			waveIndicatorHandler.OnWaveDataUpdated += this.OnWaveDataUpdated;
			waveIndicatorHandler.OnWaveIndicatorReactivated += this.OnWaveIndicatorReactivated;
			waveIndicatorHandler.OnWaveIndicatorHidden += this.OnWaveIndicatorHidden;
		}
		else if (Network.peerType == NetworkPeerType.Client)
		{
			Messenger<GameObject>.AddListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
			listenerAdded = true;
			// Disables the handler component on clients, so Unity stops calling its per-frame
			// messages; the RPCs below drive its state instead.
			waveIndicatorHandler.enabled = false;
		}
	}

	void OnEnable ()
	{
		Messenger.AddListener("EventNetworkWaveStarted", this.OnNetworkWaveStarted);
		if (Network.peerType == NetworkPeerType.Server)
		{
			// Using -= before += leaves exactly one subscription even though Awake has already
			// subscribed.
			waveIndicatorHandler.OnWaveDataUpdated -= this.OnWaveDataUpdated;
			waveIndicatorHandler.OnWaveDataUpdated += this.OnWaveDataUpdated;
			waveIndicatorHandler.OnWaveIndicatorReactivated -= this.OnWaveIndicatorReactivated;
			waveIndicatorHandler.OnWaveIndicatorReactivated += this.OnWaveIndicatorReactivated;
			waveIndicatorHandler.OnWaveIndicatorHidden -= this.OnWaveIndicatorHidden;
			waveIndicatorHandler.OnWaveIndicatorHidden += this.OnWaveIndicatorHidden;
		}
		else if (listenerAdded)
		{
			Messenger<GameObject>.RemoveListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
			Messenger<GameObject>.AddListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
		}
	}

	void OnDisable()
	{
		if (GetComponent<NetworkView>().isMine)
		{
			Network.RemoveRPCs (GetComponent<NetworkView>().viewID);
		}

		// Cleared whatever the peer type, which drops every subscriber on these callbacks, not
		// only this component.
		waveIndicatorHandler.OnWaveDataUpdated = null;
		waveIndicatorHandler.OnWaveIndicatorReactivated = null;
		waveIndicatorHandler.OnWaveIndicatorHidden = null;
		
		if (listenerAdded)
		{
			Messenger<GameObject>.RemoveListener(NetworkWaveIndicatorController.EventNetworkWaveIndicatorInstantiated, this.OnWaveIndicatorInstantiated);
		}
		Messenger.RemoveListener("EventNetworkWaveStarted", this.OnNetworkWaveStarted);
	}

	void OnDestroy ()
	{
		waveIndicatorInstance = null;
	}

	void OnWaveIndicatorInstantiated (GameObject waveIndicatorGO)
	{
		waveIndicatorInstance = waveIndicatorGO;
		waveIndicatorHandler.SetWaveIndicatorInstance (waveIndicatorGO);
	} 

	void OnNetworkWaveStarted ()
	{
		GetComponent<NetworkView>().RPC("ReceiveNetworkWaveStarted", RPCMode.Others);
	}

	void OnWaveDataUpdated (Wave waveData)
	{
		// With AllBuffered, the server also runs ReceiveWaveDataUpdate. Peers that join later
		// replay the buffered calls until OnDisable removes them.
		GetComponent<NetworkView>().RPC("ReceiveWaveDataUpdate", RPCMode.AllBuffered, DataSerializer.SerializeData(waveData));
	}

	void OnWaveIndicatorHidden ()
	{
		GetComponent<NetworkView>().RPC("ReceiveHideWaveIndicator", RPCMode.Others);
	}

	void OnWaveIndicatorReactivated ()
	{
		GetComponent<NetworkView>().RPC("ReceiveReactivateWaveIndicator", RPCMode.Others);
	}
	
	[RPC]
	void ReceiveWaveDataUpdate (string serializedData)
	{
		Wave waveData = DataSerializer.DeserializeData<Wave>(serializedData);
		waveIndicatorHandler.UpdateWaveData(waveData);
	}

	[RPC]
	void ReceiveReactivateWaveIndicator ()
	{
		// This depends on an earlier instantiation event, because waveIndicatorInstance is
		// assigned only in OnWaveIndicatorInstantiated.
		waveIndicatorInstance.SetActive(true);
		waveIndicatorHandler.CheckIfIndicatorIsOffScreen();
	}

	[RPC]
	void ReceiveNetworkWaveStarted ()
	{
		// Always passes the identification (0, 0), whatever wave has started.
		WaveIndicatorID id = new WaveIndicatorID (0, 0);
		waveIndicatorHandler.HideNextWaveInfoPopup(id);
	}

	[RPC]
	void ReceiveHideWaveIndicator ()
	{
		waveIndicatorHandler.HideWaveIndicator();
	}
}
