/*
 * Gives selected map objects NetworkViews and registers them under sequential integer keys. On
 * Start the server allocates a view ID for each registered object and sends it to the other peers
 * by key. A client applies an ID only to the object it registered under the same key, and the
 * server can resend an ID to a single player on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkMapObjectsHandler : MonoBehaviour {
	Dictionary<int,GameObject> mapObjects = new Dictionary<int, GameObject>();
	
	//Everytime AddNetworking() is called, id increases by one
	//to keep count of the number of selected objects for an id allocation block
	int mapObjectIDAllocation = 0;
	
	void Awake () {

	}
	
	// Use this for initialization
	void Start () {		
		// Only the server allocates view IDs, and only for objects registered before this Start
		// runs.
		if (Network.isServer) {
			SendAllocatedIDs();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void SendAllocatedIDs () {
		foreach (KeyValuePair<int, GameObject> keyValuePair in mapObjects) {
			keyValuePair.Value.GetComponent<NetworkView>().viewID = Network.AllocateViewID();
			GetComponent<NetworkView>().RPC("ReceiveAllocatedIDForMapObject",RPCMode.Others,keyValuePair.Key,keyValuePair.Value.GetComponent<NetworkView>().viewID);
		}
	}
	
	public void AddNetworking(GameObject mapObject) {
		if (Network.peerType != NetworkPeerType.Disconnected) {
			// State synchronization is off and nothing is observed, so the view is given an ID but
			// streams no state.
			NetworkView networkView = mapObject.AddComponent<NetworkView>();
			networkView.stateSynchronization = NetworkStateSynchronization.Off;
			networkView.observed = null;
			
			mapObjects.Add(mapObjectIDAllocation, mapObject);
			mapObjectIDAllocation++;
		}
	}
	
	public void AddNetworking<T>(GameObject mapObject) where T : Component{
		if (Network.peerType != NetworkPeerType.Disconnected) {
			NetworkView networkView = mapObject.AddComponent<NetworkView>();
			networkView.stateSynchronization = NetworkStateSynchronization.Off;
			networkView.observed = null;
			
			mapObjects.Add(mapObjectIDAllocation, mapObject);
			// Apart from the NetworkView, this overload also adds a component of type T.
			mapObject.AddComponent<T>();
			mapObjectIDAllocation++;
		}
	}
	
	[RPC]
	void ReceiveAllocatedIDForMapObject(int objectId, NetworkViewID viewId) {
		// Keys this peer never registered are ignored. A view is added if the object lacks one, so
		// the ID can still be applied.
		if (mapObjects.ContainsKey(objectId)) {
			GameObject go = mapObjects[objectId];
			if (go.GetComponent<NetworkView>() == null) {
				NetworkView networkView = go.AddComponent<NetworkView>();
				networkView.stateSynchronization = NetworkStateSynchronization.Off;
				networkView.observed = null;
			}
			go.GetComponent<NetworkView>().viewID = viewId;
		}
	}
	
	[RPC]
	void ReceiveIDAllocationRequest(NetworkPlayer player, int objectId) {
		if (mapObjects.ContainsKey(objectId)) {
			GameObject go = mapObjects[objectId];
			GetComponent<NetworkView>().RPC("ReceiveAllocatedIDForMapObject",player,objectId,go.GetComponent<NetworkView>().viewID);
		}
	}
}
