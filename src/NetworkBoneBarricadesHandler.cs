/*
 * Gives the server's bone barricades network view IDs and tells the other peers which ID belongs
 * to which barricade. On the server it takes over the two creation callbacks of
 * BoneBarricadesHandler. For each barricade it allocates a view ID, sets it locally and sends a
 * buffered RPC carrying the barricade's ID, so players who join later receive it too. Receiving
 * peers look the barricade up by that ID in the matching list and set the same view ID.
 */
using UnityEngine;

public class NetworkBoneBarricadesHandler : MonoBehaviour
{
	public BoneBarricadesHandler barricadesHandler;

	void Start () 
	{
	
	}
	
	void OnEnable()
	{
		// don't send messages regarding barricades if we aren't the server or the game isn't networked
		if (Network.isServer && Network.peerType != NetworkPeerType.Disconnected)
		{
			// Plain assignment replaces any other handler already set on these callbacks.
			barricadesHandler.OnBarricadesCreated = OnBarricadesCreated;
			barricadesHandler.OnBoneBarricadeItemAdded = OnBoneBarricadeItemAdded;
		}
	}

	void OnDisable()
	{
		barricadesHandler.OnBarricadesCreated = null;
	}

	private void OnBarricadesCreated()
	{
		foreach (GameObject barricade in barricadesHandler.boneBarricades)
		{
			NetworkViewID barricadeViewID = Network.AllocateViewID();
			barricade.GetComponent<NetworkView>().viewID = barricadeViewID;
			BoneBarricadeController controller = barricade.GetComponent(typeof(BoneBarricadeController)) as BoneBarricadeController;
			// Sent through this object's own view, because the barricade's new view ID is not yet
			// known on the other peers.
			GetComponent<NetworkView>().RPC("ReceiveAllocateViewId", RPCMode.OthersBuffered, controller.barricadeID, barricadeViewID);
		}
	}

	private void OnBoneBarricadeItemAdded(BoneBarricadeController bbController)
	{
		NetworkViewID barricadeViewID = Network.AllocateViewID();
		bbController.GetComponent<NetworkView>().viewID = barricadeViewID;
		GetComponent<NetworkView>().RPC("ReceiveBarricadeItemAllocateViewId", RPCMode.OthersBuffered,bbController.barricadeID, barricadeViewID);
	}

	[RPC]
	private void ReceiveAllocateViewId(int barricadeId, NetworkViewID viewId)
	{
		// Destroyed barricades are dropped first so the search below never calls GetComponent on
		// one.
		barricadesHandler.boneBarricades.RemoveAll(delegate (GameObject item){return item == null;});
		// Find returns null when no barricade has this ID, and then no view ID is applied.
		GameObject barricade = barricadesHandler.boneBarricades.Find(delegate (GameObject item) { return (item.GetComponent(typeof(BoneBarricadeController)) as BoneBarricadeController).barricadeID == barricadeId;});
		if (barricade != null)
			barricade.GetComponent<NetworkView>().viewID = viewId;	
	}
	[RPC]
	private void ReceiveBarricadeItemAllocateViewId(int barricadeId, NetworkViewID viewId)
	{
		barricadesHandler.boneBarricadesItem.RemoveAll(delegate (BoneBarricadeController item){return item == null;});
		// Only items are searched, so an item and a scene barricade may share a number without a
		// clash.
		BoneBarricadeController found = barricadesHandler.boneBarricadesItem.Find(delegate (BoneBarricadeController bbController) { return bbController.barricadeID == barricadeId;});
		GameObject barricade = found != null ? found.gameObject : null;
		if (barricade != null)
			barricade.GetComponent<NetworkView>().viewID = viewId;	
	}
}
