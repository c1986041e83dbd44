/*
 * Lets the owning peer send its waypoint box collider size to every other peer, and each of those
 * peers applies the received size to its own collider.
 */
using UnityEngine;

public class NetworkWaypointCollider : MonoBehaviour 
{
	public WaypointCollider waypointCollider;
	
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		if(GetComponent<NetworkView>().isMine)
		{
			// Plain assignment replaces any other handler already on the callback.
			waypointCollider.OnBoxColliderUpdated = OnBoxColliderUpdated;
		}
	}

	void OnDisable()
	{
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		waypointCollider.OnBoxColliderUpdated = null;
	}

	void OnBoxColliderUpdated(Vector3 size)
	{
		GetComponent<NetworkView>().RPC("ReceiveBoxColliderUpdate", RPCMode.Others, size);
	}
	
	[RPC]
	void ReceiveBoxColliderUpdate(Vector3 size)
	{
		waypointCollider.boxCollider.size = size;
	}
}
