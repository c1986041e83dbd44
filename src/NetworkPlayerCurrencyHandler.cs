/*
 * Gives the spawned PlayerCurrency object the same network view ID on the server and on the
 * clients, then has each client ask the server for its pebble count. The server allocates the ID
 * when the currency object is initialized and sends it in a buffered RPC. A client applies the ID
 * either when its own currency object initializes, using the stored ID, or when the RPC arrives if
 * the object already exists. Together these two paths cover either order of events.
 */
using UnityEngine;

public class NetworkPlayerCurrencyHandler : MonoBehaviour {
    public PlayerCurrencyHandler playerCurrencyHandler; 
    NetworkViewID assignedNetworkViewId;

    /// <summary>
    /// Awake runs before any Start, so this subscription is in place when
    /// PlayerCurrencyHandler.Start raises the event.
    /// </summary>
    void Awake(){
        if (Network.peerType != NetworkPeerType.Disconnected) {
            playerCurrencyHandler.OnPlayerCurrencyInitialized += OnPlayerCurrencyInitialized;
        }
    }

    void OnDisable() {
        if (Network.peerType != NetworkPeerType.Disconnected) {
            // Clears the buffered RPCs for this view, so peers that connect later do not receive
            // the old ID assignment.
            Network.RemoveRPCs(GetComponent<NetworkView>().viewID); 
        }
    }

    void OnPlayerCurrencyInitialized(GameObject playerCurrencyGO) {
        if (Network.isServer) {
            NetworkViewID networkViewId = Network.AllocateViewID();
            playerCurrencyGO.GetComponent<NetworkView>().viewID = networkViewId;
            // Buffered, so clients that connect later still receive the ID.
            GetComponent<NetworkView>().RPC("ReceiveAssignNetworkView", RPCMode.OthersBuffered, networkViewId);
        } else if (Network.isClient) { 
            // Uses the ID stored by ReceiveAssignNetworkView, if that RPC has already arrived.
            playerCurrencyGO.GetComponent<NetworkView>().viewID = assignedNetworkViewId; 

            //request pebble count update from server
            GetComponent<NetworkView>().RPC("ReceiveRequestPebbleUpdate", RPCMode.Server);
        }
    }

    [RPC]
    void ReceiveAssignNetworkView(NetworkViewID viewId) {
        assignedNetworkViewId = viewId;

        if (playerCurrencyHandler.PlayerCurrency != null) {
            playerCurrencyHandler.PlayerCurrency.gameObject.GetComponent<NetworkView>().viewID = viewId;

            //request pebble count update from server
            GetComponent<NetworkView>().RPC("ReceiveRequestPebbleUpdate", RPCMode.Server);
        }
    }

    [RPC]
    void ReceiveRequestPebbleUpdate() {
        // Runs on the server. SendPebbleUpdate broadcasts the current total to every other peer,
        // not only to the client that asked.
        playerCurrencyHandler.PlayerCurrency.gameObject.GetComponent<NetworkPlayerCurrency>().SendPebbleUpdate(); 
    }
}
