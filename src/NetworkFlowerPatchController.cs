/*
 * On a client, reroutes a flower patch's loot drop into an RPC so the server drops the loot. On
 * the server, ReceiveDropLoot runs the drop through the patch's LootDropper.
 */
using UnityEngine;

public class NetworkFlowerPatchController : MonoBehaviour
{
	public FlowerPatchController flowerPatchController;

	private void Start()
	{
		if (Network.isClient)
		{
			flowerPatchController.OnDropLoot = new System.Action(OnDropLoot);
		}
	}

	private void OnDisable()
	{
		// Clearing the hook makes FlowerPatchController fall back to dropping loot locally.
		flowerPatchController.OnDropLoot = null;
	}

	private void OnDropLoot()
	{
		GetComponent<NetworkView>().RPC("ReceiveDropLoot", RPCMode.Server);
	}

	[RPC]
	private void ReceiveDropLoot()
	{
		flowerPatchController.lootDropper.DropLoot();
	}
}
