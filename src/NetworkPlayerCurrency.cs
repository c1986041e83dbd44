/*
 * Syncs a player's pebble count over Unity's legacy networking, with the server holding the
 * authoritative count. On the server, every pebble change is broadcast to the other peers as an
 * absolute amount. On a client, the add, deduct and loot hooks turn each change into an RPC to the
 * server instead of changing the count locally.
 */
using UnityEngine;

public class NetworkPlayerCurrency : MonoBehaviour {
    public PlayerCurrency playerCurrency; 

	void Start () {
        if (Network.peerType == NetworkPeerType.Server) {
            playerCurrency.OnPebbleChange += OnPebbleChanged; 
        } else if (Network.peerType == NetworkPeerType.Client) {
            // Plain assignment replaces any earlier handler. Once these hooks are set,
            // PlayerCurrency stops applying pebble changes on the client itself.
            playerCurrency.OnLootPebbleCollected = OnLootPebbleCollected; 
            playerCurrency.OnPebbleAdded = OnPebbleAdded; 
            playerCurrency.OnPebbleDeducted = OnPebbleDeducted; 
        }
	} 

    void OnPebbleChanged(int newPebbleAmount) { 
        SendPebbleUpdate(); 
    }

    void OnLootPebbleCollected(int amount) {
        GetComponent<NetworkView>().RPC("ReceivePebbleAmountAdded", RPCMode.Server, amount); 
    }

    void OnPebbleAdded(int amount) {
        GetComponent<NetworkView>().RPC("ReceivePebbleAmountAdded", RPCMode.Server, amount);
    } 

    void OnPebbleDeducted(int amount) {
        GetComponent<NetworkView>().RPC("ReceivePebbleAmountDeducted", RPCMode.Server, amount); 
    }

    public void SendPebbleUpdate() {
        GetComponent<NetworkView>().RPC("ReceivePebbleAmountUpdate", RPCMode.Others, playerCurrency.Pebbles);
    }

    [RPC]
    void ReceivePebbleAmountAdded(int amount) {
        // Runs on the server, where the hooks are unset, so the count changes directly. That fires
        // OnPebbleChange, which sends the new total back to all other peers.
        playerCurrency.AddCurrency(CurrencyType.Pebbles, amount);
    }

    [RPC]
    void ReceivePebbleAmountDeducted(int amount) {
        playerCurrency.DeductCurrency(CurrencyType.Pebbles, amount);
    }

    [RPC]
    void ReceivePebbleAmountUpdate(int amount) {
        // On a client, OnPebbleChange is not subscribed, so applying the server's total sends
        // nothing back.
        playerCurrency.Pebbles = amount; 
    }
}
