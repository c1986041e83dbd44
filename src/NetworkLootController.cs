/*
 * Mirrors a single loot object across a Unity legacy network session. On the owning instance it
 * turns LootController events into RPCs for the other peers, and the [RPC] receivers apply those
 * values to the LootController copies elsewhere. State-setting RPCs such as currency value, loot
 * data and collectability are buffered so that peers joining later still receive them, and
 * buffered RPCs are cleared before the object is torn down. Collection is handled on every
 * instance: the server destroys the loot directly, while a client asks the server to do it through
 * ReceiveLootCollected.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkLootController : MonoBehaviour
{
	public LootController lootController;
	public NetworkView secondNetworkView;
	public List<NetworkInterpolatedTransfrom> networkInterpolateTransforms = new List<NetworkInterpolatedTransfrom>();
	
	/// <summary>
	/// Guards DestroyLoot so that expiry and collection, which both call it, remove and destroy the
	/// object at most once.
	/// </summary>
	private bool objectDestroyed = false;
	private GameObject magnetTarget;
	
	private void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		// Only the owner can subscribe for RPC events
		if (GetComponent<NetworkView>().isMine)
		{
			lootController.OnCurrencyValueSet += OnCurrencyValueSet;
			lootController.OnTransformUpdated += OnTransformUpdated;
			lootController.OnLootDataUpdated += OnLootDataUpdated;
			lootController.OnLootExpired += OnLootExpired;
			lootController.collectable.OnMagnetToggled += OnMagnetToggled;
			lootController.collector.OnCanbeCollectedToggled += OnCanBeCollectedToggled;
			lootController.OnPlayAnimation += OnPlayAnimation;
		}
		
		// All network instances should enable interpolated transform
		foreach (NetworkInterpolatedTransfrom interpolatedTransform in networkInterpolateTransforms)
		{
			interpolatedTransform.enabled = true;
		}
		
		// Subscribe to OnLootCollected event. Perform the action on both owner and non owner instance.
		lootController.OnLootCollected += OnLootCollected;
	}
	
	/// <summary>
	/// On each sync the owner writes the sprite alpha of the expiry flicker and the other peers
	/// read it back in the same order; a received alpha of 0 or below is ignored, which leaves the
	/// local alpha unchanged.
	/// </summary>
	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if(stream.isWriting)
		{
			var alpha = lootController.flickerExpiration.GetSpriteAlpha ();
			stream.Serialize (ref alpha);
		}
		else
		{
			var alpha = 0f;
			stream.Serialize (ref alpha);
			if (alpha > 0)			
				lootController.flickerExpiration.SetSpriteAlpha (alpha);			
		}
	}
	
	private void OnStart()
    {
		lootController.collectable.OnMagnetToPosition = null;
	}
	
	/// <summary>
	/// Buffered RPCs for this view are removed first so that peers joining afterwards are not sent
	/// calls for an object that no longer exists.
	/// </summary>
	private void DestroyLoot()
	{
		if (!objectDestroyed)
		{
			objectDestroyed = true;
			
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
			Network.Destroy(gameObject);
		}
	}
	
	private void OnCurrencyValueSet(int value)
	{	
		// Buffered, so a peer that connects later still gets the current currency value.
		GetComponent<NetworkView>().RPC("ReceiveCurrencyValueUpdate", RPCMode.OthersBuffered, value);
	}
	
	private void OnTransformUpdated()
	{
		var parentTag = string.Empty;
		// With no parent nothing is sent and remote copies keep whatever parent they already have;
		// receivers match the parent by tag, taking the first object found with it.
		if (transform.parent != null)
		{
			parentTag = transform.parent.tag;
			GetComponent<NetworkView>().RPC("ReceiveTransformUpdate", RPCMode.Others, parentTag);	
		}
	}
	
	private void OnLootDataUpdated(Loot lootData)
	{
		GetComponent<NetworkView>().RPC("ReceiveLootDataUpdate", RPCMode.OthersBuffered, 
										DataSerializer.SerializeData(lootData));
	}
	
	private void OnLootExpired()
	{
		// Other peers stop the second view's syncing and drop its buffered RPCs before the owner
		// destroys the object.
		GetComponent<NetworkView>().RPC("ReceiveDisableSecondNetworkView", RPCMode.Others);
		DestroyLoot();
	}
	
	private void OnPlayAnimation(string animationName)
	{
		GetComponent<NetworkView>().RPC("ReceivePlayAnimation", RPCMode.Others, animationName);	
	}
	
	private void OnLootCollected()
	{
		// Currency pickups raise the collected-currency message on every instance, while other
		// types raise it only on the server.
		if (lootController.collector.Type == LootType.Currency || Network.isServer)
			Messenger<Collector>.Broadcast(MessengerEventName.EventCollectedCurrency,lootController.collector, MessengerMode.DONT_REQUIRE_LISTENER);
		
		if(Network.isServer)
		{
			GetComponent<NetworkView>().RPC("ReceiveDisableSecondNetworkView", RPCMode.Others);
			DestroyLoot();
		}
		else if(Network.isClient)
		{
			// Remove any previous RPCs
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
			
			// Send Loot Collected RPC to the server
			GetComponent<NetworkView>().RPC("ReceiveLootCollected", RPCMode.Server);
		}
	}
	
	private void OnMagnetToggled(bool value)
	{
		GetComponent<NetworkView>().RPC("ReceiveMagnetToggle", RPCMode.Others, value);
	}
	
	private void OnFoundTarget(GameObject currentTarget, bool isTargetFar)
	{	
		// Remote copies disable their collectable component, and OnLostTarget turns it back on.
		GetComponent<NetworkView>().RPC("ReceiveCollectableToggle", RPCMode.Others, false);		
		GetComponent<NetworkView>().RPC("ReceiveMagnetTargetFound", RPCMode.Server, currentTarget.GetComponent<NetworkView>().viewID, currentTarget.transform.position, isTargetFar);
	}
	
	private void OnLostTarget()
	{
		// Only clients send the lost notice to the server, but every caller re-enables collectable
		// on the other peers.
		if(Network.isClient)	
			GetComponent<NetworkView>().RPC("ReceiveMagnetTargetLost", RPCMode.Server);

		GetComponent<NetworkView>().RPC("ReceiveCollectableToggle", RPCMode.Others, true);
	}
	
	private void OnCanBeCollectedToggled(bool value)
	{
		GetComponent<NetworkView>().RPC("ReceiveCanBeCollectedToggle", RPCMode.OthersBuffered, value);	
    }
	
	#region RPC
	
	[RPC]
	private void ReceivePlayAnimation(string animationName)
	{
		// Reaches every component on this object and its children that has a PlayAnimation method,
		// and none is required to exist.
		gameObject.BroadcastMessage("PlayAnimation", animationName, SendMessageOptions.DontRequireReceiver);		
	}
	
	[RPC]
	private void ReceiveCurrencyValueUpdate(int value) 
	{
		lootController.SetCurrencyValue(value);
	}
	
	[RPC]
	private void ReceiveTransformUpdate(string parentTag)
	{
		var parent = GameObject.FindGameObjectWithTag(parentTag);
		if (parent != null)
			transform.parent = parent.transform;
	}
	
	[RPC]
	private void ReceiveLootDataUpdate(string serializedLootData)
	{
		var lootData = DataSerializer.DeserializeData<Loot>(serializedLootData);
		lootController.LootData = lootData;
	}
	
	[RPC]
	private void ReceiveMagnetTargetFound(NetworkViewID viewId, Vector3 pos, bool isTargetFar)
	{
		var networkView = NetworkView.Find(viewId);
	}
	
	[RPC]
	private void ReceiveMagnetTargetLost()
	{
		magnetTarget = null;
	}
	
	[RPC]
	private void ReceiveLootCollected()
	{
		// Runs on the server when a client asks, and the server then destroys the loot for
		// everyone; pebble pickups raise the collected-currency message here on the server side.
		GetComponent<NetworkView>().RPC("ReceiveDisableSecondNetworkView", RPCMode.Others);

		// Send Loot Currency Asset Collected For Update GUI
		if (lootController.collector.Type == LootType.Pebble)
			Messenger<Collector>.Broadcast(MessengerEventName.EventCollectedCurrency, lootController.collector, MessengerMode.DONT_REQUIRE_LISTENER);
		
		DestroyLoot();
	}

	[RPC]
	private void ReceiveDisableSecondNetworkView()
	{
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		
		// With nothing observed, the second view no longer sends or applies state sync for this
		// object.
		secondNetworkView.observed = null;
	}
	
	[RPC]
	private void ReceiveMagnetToggle(bool value)
	{
		lootController.collectable.CanMagnet = value;
	}
	
	[RPC]
	private void ReceiveCollectableToggle(bool value)
	{
		lootController.collectable.enabled = value;
	}
	
	[RPC]
	private void ReceiveCanBeCollectedToggle(bool value)
	{
		lootController.collector.CanBeCollected = value;
	}
		
	#endregion
}
