/*
 * Mirrors a food object's state changes to other peers. On the owning copy, FoodController's hooks
 * are set to send one RPC per action, and each Receive method replays that action on the other
 * copies. Expiry is reworked so that only the server owner removes the object, across the network.
 */
using UnityEngine;

public class NetworkFoodController : MonoBehaviour 
{
	public FoodController foodController;
    /// <summary>
    /// Set for any network-instantiated copy, so Start detaches FoodController's local
    /// self-destroy.
    /// </summary>
    bool shouldRemoveCallback = false;
	
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
        shouldRemoveCallback = true;
        if(GetComponent<NetworkView>().isMine)
		{
            // Plain assignment replaces any other handler already set on these hooks.
            foodController.OnFoodInfoUpdated    = OnFoodInfoUpdated;
            foodController.OnTransformUpdated   = OnTransformUpdated;
            foodController.OnSetToDefault       = OnSetToDefault;
            foodController.OnSetToEaten         = OnSetToEaten;
            foodController.OnDropped            = OnDropped;
            foodController.OnConsumed           = OnConsumed;
			
		}
	}
    void OnDisable()
    {
        // The owner clears this view's buffered RPCs whenever it is connected.
        if( GetComponent<NetworkView>().isMine && 
            Network.peerType != NetworkPeerType.Disconnected )  
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
    }

	void Start()
	{
        if(shouldRemoveCallback)
        {
            // Network copies stop destroying themselves locally, and only the server owner below
            // gets a networked destroy.
            GetComponent<Expiration>().OnExpired = null;
        }
		if(GetComponent<NetworkView>().isMine && Network.peerType == NetworkPeerType.Server)
        {
            GetComponent<Expiration>().OnExpired = OnExpired;
        }
	}
	
    void OnFoodInfoUpdated(FoodInfo foodinfo)
    {
        string foodInfoSerialized = DataSerializer.SerializeData<FoodInfo>(foodinfo);
        GetComponent<NetworkView>().RPC("ReceiveDataUpdate", RPCMode.Others, new object[] { foodInfoSerialized });
	}

    void OnTransformUpdated()
    {   
        // The food sits under foodParent, whose parent is the altar object with the NetworkView.
        // The receiver finds the altar by this ID and reparents under its foodParent.
        GetComponent<NetworkView>().RPC("ReceiveTransformUpdate", RPCMode.Others, new object[] { transform.parent.parent.gameObject.GetComponent<NetworkView>().viewID, transform.position, transform.localPosition });
    }

    void OnSetToDefault()
    {
        GetComponent<NetworkView>().RPC("ReceiveSetToDefault", RPCMode.Others, new object[] { } );
    }

    void OnSetToEaten()
    {
        GetComponent<NetworkView>().RPC("ReceiveSetToEaten", RPCMode.Others, new object[] { } );
    }
    void OnDropped(float height, float speed, float duration)
    {
        GetComponent<NetworkView>().RPC("ReceiveDropped", RPCMode.Others, new object[] { height, speed, duration } );
    }
    void OnConsumed()
    {
        GetComponent<NetworkView>().RPC("ReceiveConsumed", RPCMode.Others, new object[] { } );
    }

    void OnExpired()
    {
        // Clears buffered RPCs first so that late joiners do not receive calls for a destroyed
        // object, then destroys it on all peers.
        Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
        Network.Destroy(this.gameObject);
    }

    [RPC]
    void ReceiveDataUpdate(string serializedFoodInfo)
    {
        FoodInfo foodInfo = DataSerializer.DeserializeData<FoodInfo>(serializedFoodInfo);
		// On the receiver this also resets the sprite, and its hook is unset, so nothing is echoed
		// back.
		foodController.FoodInfo = foodInfo;
    }

    [RPC]
    void ReceiveTransformUpdate(NetworkViewID viewId, Vector3 position, Vector3 localPosition)
    {
        var altarView = NetworkView.Find(viewId);
        var altar = altarView.gameObject;
        transform.parent = altar.GetComponent<FoodAltarController>().foodParent.transform;
        // World position is applied first, then the local position overrides it relative to the
        // new parent.
        transform.position = position;
        transform.localPosition = localPosition;
    }

    [RPC]
    void ReceiveSetToDefault()
    {
        foodController.SetToDefault();
    }

    [RPC]
    void ReceiveSetToEaten()
    {
        foodController.SetToEaten();
    }
    [RPC]
    void ReceiveDropped(float height, float speed, float duration)
    {
        foodController.DropFromHeight(height, speed, duration);
    }

    [RPC]
    void ReceiveConsumed()
    {
        foodController.Consume();
    }

}
