/*
 * Syncs a loot group driven by LootsController over the network. The owning instance forwards
 * currency, launch-finished and loot-data events to other peers as unbuffered RPCs and destroys
 * loot over the network. Non-owning copies switch off their own controller and curve motion, so
 * their position comes only from the interpolated network transform.
 */
using UnityEngine;

public class NetworkLootsController : MonoBehaviour
{
	public LootsController lootController;
	public NetworkInterpolatedTransfrom networkTransform;
	
	private void OnNetworkInstantiate(NetworkMessageInfo info)
	{	
		if (GetComponent<NetworkView>().isMine)
		{
			// Assigned rather than added, so this handler replaces any earlier OnDestroyLoot
			// delegate, while the other three are added alongside existing subscribers.
			lootController.OnDestroyLoot = HandleOnDestroyLoot;
			lootController.OnCurrencyValueSet += HandleOnCurrencyValueSet;
			lootController.OnLaunchFinished += HandleOnLaunchFinished;
			lootController.OnLootDataUpdated += HandleOnLootDataUpdated;
		}
		else
		{
			lootController.enabled = false;
			lootController.bezierCurve.enabled = false;
		}
		
		networkTransform.enabled = true;
	}
	
	private void OnDisable()
	{
		if (Network.isClient)
		{
			lootController.Reset();
		}
	}
	
	private void OnDestroy()
	{
		lootController.OnDestroyLoot -= HandleOnDestroyLoot;
		lootController.OnCurrencyValueSet -= HandleOnCurrencyValueSet;
		lootController.OnLaunchFinished -= HandleOnLaunchFinished;
		lootController.OnLootDataUpdated -= HandleOnLootDataUpdated;
	}
	
	
	
	private void HandleOnDestroyLoot(GameObject loot, LootType type)
	{
		// Buffered RPCs for this view are cleared before the loot is destroyed across the network.
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		Network.Destroy(loot);	
	}
	
	private void HandleOnCurrencyValueSet(LootType type, int value)
	{
		GetComponent<NetworkView>().RPC("ReceiveOnCurrencyValueSet", RPCMode.Others, value);
	}
	
	private void HandleOnLaunchFinished(GameObject loot)
	{
		GetComponent<NetworkView>().RPC("ReceiveOnLaunchFinished", RPCMode.Others);		
	}
	
	private void HandleOnLootDataUpdated(Loot lootData)
	{
		GetComponent<NetworkView>().RPC("ReceiveOnLootDataUpdated", RPCMode.Others, DataSerializer.SerializeData(lootData));
	}
	
	#region RPC
	
	[RPC]
	private void ReceiveOnCurrencyValueSet(int value)
	{
		lootController.SetCurrencyValue(value);
	}
	
	[RPC]
	private void ReceiveOnLaunchFinished()
	{
		// Remote copies finish the launch with their own curve, even though that curve was
		// disabled when the copy was instantiated.
		lootController.HandleLaunchComplete(lootController.bezierCurve);
	}
	
	[RPC]
	private void ReceiveOnLootDataUpdated(string serializedLootData)
	{
		var lootData = DataSerializer.DeserializeData<Loot>(serializedLootData);
		lootController.LootData = lootData;
	}
	
	#endregion
}
