/*
 * Mirrors a food altar and its cave over the network. The owning peer subscribes to the altar and
 * cave hooks and forwards each one as an RPC. Every other peer disables both controllers and only
 * applies the RPCs it receives. Count changes, reductions and sprite sorting are buffered for
 * peers that join later, but cave setup and the initial count set are not.
 */
using UnityEngine;

public class NetworkFoodAltarController : MonoBehaviour 
{
	public	 FoodAltarController	foodAltarController;
	public FoodCaveController   foodCaveController;
	
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		// Only the owner runs the altar logic, so non-owners never eat or spawn food themselves.
		if(GetComponent<NetworkView>().isMine)
        {
			foodAltarController.OnFoodCountChanged += OnFoodCountChanged;
            if(foodAltarController.altarType == AltarType.Cave)
            {
                foodCaveController.OnFoodCaveSetup += OnFoodCaveSetup;
                foodCaveController.OnCaveFoodCountSet += OnCaveFoodCountSet;
                foodCaveController.OnFoodCountReduced += OnFoodCountReduced;
            }
		}
		else
        {
            // The disabled controller's Start, which finds the food spawner, never runs here; the
            // level still hands this altar its initial food (EventFoodAltarInstantiated).
            foodAltarController.foodSpawner = FindObjectOfType<FoodSpawner>();
            foodAltarController.enabled = false;
            foodCaveController.enabled = false;
        }
		
		
	}

    void OnDisable()
    {
		// The server drops this view's buffered RPCs so late joiners do not replay state for an
		// altar that is gone.
		if(Network.peerType == NetworkPeerType.Server)    
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
    }

	void Start()
	{
        // Every peer announces the altar, including non-owners whose controller is disabled.
        Messenger<FoodAltarController>.Broadcast("EventFoodAltarInstantiated", foodAltarController, MessengerMode.DONT_REQUIRE_LISTENER);
		if(GetComponent<NetworkView>().isMine && Network.peerType == NetworkPeerType.Server)
        {
            string altarSpriteSortingLayerName = foodAltarController.altarSprite.GetComponent<Renderer>().sortingLayerName;
            int altarSpriteSortingOrder = foodAltarController.altarSprite.GetComponent<Renderer>().sortingOrder;
            // Cave altars send "none" and 0 for the highlight, and receivers apply the highlight
            // only for Food altars.
            string highlightSpriteSortingLayerName = (foodAltarController.altarType == AltarType.Food) ? foodAltarController.highlightSprite.GetComponent<Renderer>().sortingLayerName : "none";
            int highlightSpriteSortingOrder =(foodAltarController.altarType == AltarType.Food) ? foodAltarController.highlightSprite.GetComponent<Renderer>().sortingOrder : 0;
            // Buffered so that peers joining later still get the sorting layers.
            GetComponent<NetworkView>().RPC("ReceiveSpritesUpdate", RPCMode.OthersBuffered, new object[] { altarSpriteSortingLayerName, altarSpriteSortingOrder, highlightSpriteSortingLayerName, highlightSpriteSortingOrder });
        }
	}

    void OnFoodCaveSetup(int orientation, int theme, bool torchQue)
    {
        // Sent unbuffered, so only peers connected at that moment see the cave setup.
        GetComponent<NetworkView>().RPC("ReceiveFoodCaveSetup", RPCMode.Others, new object[] { orientation, theme, torchQue} );
    }

    void OnCaveFoodCountSet(int foodCount)
    {
        GetComponent<NetworkView>().RPC("ReceiveFoodCountSet", RPCMode.Others, new object[] { foodCount });
    }

    void OnFoodCountChanged(int foodCount)
    {
        GetComponent<NetworkView>().RPC("ReceiveFoodCountChanged", RPCMode.OthersBuffered, new object[] { foodCount });
    }

    void OnFoodCountReduced(int foodCount)
    {
        GetComponent<NetworkView>().RPC("ReceiveFoodCountReduced", RPCMode.OthersBuffered, new object[] { foodCount });
    }

    [RPC]
    void ReceiveFoodCountSet(int foodCount)
    {
        foodCaveController.OnFoodCountSet(foodCount);
    }

    [RPC]
    void ReceiveFoodCaveSetup(int orientation, int theme, bool torchQue)
    {
        // The integers are cast back to the enum values that the owner converted with
        // Convert.ToInt32.
        foodCaveController.orientation = (FoodCaveOrientation)orientation;
        foodCaveController.theme = (FoodCaveTheme)theme;
        foodCaveController.SetUpFoodCave();
        foodCaveController.torchQue = torchQue;
    }

    [RPC]
    void ReceiveSpritesUpdate(string altarSpriteSortingLayerName, int altarSpriteSortingOrder, string highlightSpriteSortingLayerName, int highlightSpriteSortingOrder)
    {
        foodAltarController.altarSprite.GetComponent<Renderer>().sortingLayerName = altarSpriteSortingLayerName;
        foodAltarController.altarSprite.GetComponent<Renderer>().sortingOrder = altarSpriteSortingOrder;
        if(foodAltarController.altarType == AltarType.Food)
        {
            foodAltarController.highlightSprite.GetComponent<Renderer>().sortingLayerName = highlightSpriteSortingLayerName;
            foodAltarController.highlightSprite.GetComponent<Renderer>().sortingOrder = highlightSpriteSortingOrder;
        }
    }
    
    [RPC]
    void ReceiveFoodCountChanged(int foodCount)
    {
        // Setting the count raises the local Messenger broadcast; the non-owner never subscribed
        // the hook, so nothing is sent back.
        foodAltarController.CurrentFood = foodCount;
    }

    [RPC]
    void ReceiveFoodCountReduced(int foodCount)
    {
        // Drives the non-owner cave's torch state from the reported eaten-queue count.
        foodCaveController.OnFoodCountChanged(foodCount);
    }
}
