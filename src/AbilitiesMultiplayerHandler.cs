/*
 * Passes item abilities cast by other players, as reported by AbilitiesRPC, to the local
 * ItemAbilityHandler. On the server it also waits for the first network wave to start. It then
 * sends a buffered RPC to the other peers, and their handler sends FirstWaveSpawned to the god
 * ability buttons manager. Handlers are found in Start.
 */
using UnityEngine;

public class AbilitiesMultiplayerHandler : MonoBehaviour {

	public AbilitiesRPC abilitiesRPC;
	public GodAbilityButtonsManager godAbilityButtonManager;
	public ItemAbilityHandler itemAbilityHandler;
	bool waveStarted;
	bool isServer;
	
	void Awake() {
	}
	
	void OnEnable() {
		abilitiesRPC.OnItemAbilityCastReceived += CastItemAbility;
		
		// isServer is recorded so that OnDisable undoes only what a server set up.
		if(Network.peerType == NetworkPeerType.Server) {
			isServer = true;
			
			Messenger.AddListener("EventNetworkWaveStarted", OnNetworkWaveStarted);
			
		}
	}
	
	void OnDisable() {
		
		abilitiesRPC.OnItemAbilityCastReceived -= CastItemAbility;

		if(isServer) {
			// Clears the RPCs buffered through this view, including the OthersBuffered call sent
			// when the wave starts.
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		}
		
		// Once the wave has started, the listener has already removed itself, so it is only
		// removed here while it is still registered.
		if (!waveStarted && isServer)
		{
			Messenger.RemoveListener("EventNetworkWaveStarted", OnNetworkWaveStarted);
		}
	}

	void OnDestroy() {
		godAbilityButtonManager = null;
		itemAbilityHandler = null; 
	}
	
	void Start() {
		godAbilityButtonManager = FindObjectOfType(typeof(GodAbilityButtonsManager)) as GodAbilityButtonsManager;
		itemAbilityHandler = FindObjectOfType(typeof(ItemAbilityHandler)) as ItemAbilityHandler;
	}
	
	public void CastItemAbility(string itemAbilityKey, ItemAbilityStatus abilityStatus, Vector3 location) {
		itemAbilityHandler.CastItem(itemAbilityKey, abilityStatus, location);
	}
	
	void OnNetworkWaveStarted() {
		//send message on client ready to show gui for gods
		waveStarted = true;
		// OthersBuffered stores the call, so peers that connect later also receive it.
		GetComponent<NetworkView>().RPC("ReceiveAllowGodAbilityUse", RPCMode.OthersBuffered);
		
		Messenger.RemoveListener("EventNetworkWaveStarted", OnNetworkWaveStarted);
	}
	
	[RPC]
	void ReceiveAllowGodAbilityUse() {
		// The new Wave only serves as the message argument. DontRequireReceiver keeps Unity from
		// reporting an error when nothing handles FirstWaveSpawned.
		Wave wave = new Wave();
		godAbilityButtonManager.SendMessage("FirstWaveSpawned", wave, SendMessageOptions.DontRequireReceiver);
	}
	
	
}
