/*
 * Gives each flower patch the same NetworkViewID on the server and on clients so per-patch RPCs
 * reach the right object. After FlowerPatchHandler has built its patches, the server allocates one
 * id per patch and sends it with the patch id as a buffered RPC. Each client then finds the
 * matching patch by FlowerPatchId and applies the id.
 */
using UnityEngine;

public class NetworkFlowerPatchHandler : MonoBehaviour 
{
	public FlowerPatchHandler flowerPatchHandler;
	
	private void Start () 
	{
	}

	private void OnEnable()
	{
		if (Network.isServer && Network.peerType != NetworkPeerType.Disconnected)
		{
			// Only the server listens here, so only the server allocates ids.
			flowerPatchHandler.OnFlowerPatchesInitialized += new System.Action(OnFlowerPatchesInitialized);
		}
	}
	
	private void OnDisable()
	{
		// Assigning null clears every subscriber to this event, not only this one.
		flowerPatchHandler.OnFlowerPatchesInitialized = null;
	}

	private void OnFlowerPatchesInitialized()
	{
		foreach (FlowerPatchController flowerPatch in flowerPatchHandler.flowerPatchControllers)
		{
			NetworkViewID viewId = Network.AllocateViewID();
			flowerPatch.gameObject.GetComponent<NetworkView>().viewID = viewId;

			// OthersBuffered also delivers the id to clients that connect later.
			GetComponent<NetworkView>().RPC("ReceiveAllocateViewId", RPCMode.OthersBuffered, flowerPatch.FlowerPatchId, viewId);
		}
	}

	[RPC]
	private void ReceiveAllocateViewId(int flowerPatchId, NetworkViewID viewId)
	{
		// Patches that were already destroyed compare equal to null in Unity and are dropped
		// before the search.
		flowerPatchHandler.flowerPatchControllers.RemoveAll((FlowerPatchController item) => item == null);
		
		FlowerPatchController controller = flowerPatchHandler.flowerPatchControllers.Find((FlowerPatchController item) => item.GetComponent<FlowerPatchController>().FlowerPatchId == flowerPatchId);

		if (controller != null)
		{
			controller.gameObject.GetComponent<NetworkView>().viewID = viewId;
		}
	}
}
