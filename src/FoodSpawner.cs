/*
 * Creates food objects from one prefab and assigns each a FoodInfo looked up by key in the caveman
 * config. Offline it instantiates locally, on the server it network-instantiates in group 0, and
 * on other peers it returns null.
 */
using System;
using UnityEngine;

public class FoodSpawner : MonoBehaviour 
{
    public GameObject foodPrefab;
	public CavemanConfigXML cavemanConfig;

	public GameObject SpawnFood(string key, Vector3 position)
	{
        GameObject instantiatedObject = null;

		if(Network.peerType == NetworkPeerType.Disconnected)
        {   //for offline mode
            instantiatedObject = Instantiate(foodPrefab, position, Quaternion.identity) as GameObject;
        }
        else if(Network.isServer)
        {
            instantiatedObject = Network.Instantiate(foodPrefab, position, Quaternion.identity, 0) as GameObject;
        }

		if(instantiatedObject != null)
        {
    		// Runs only when an object was created, so clients get null and no lookup.
    		FoodInfo foodInfo = cavemanConfig.GetFoodInfoWithKey(key);
            instantiatedObject.GetComponent<FoodController>().FoodInfo = foodInfo;

		}
        
        return instantiatedObject;
	}

	public GameObject SpawnRandomFood(Vector3 position)
	{
        Debug.Log("Food count is " + cavemanConfig.FoodInfos.Count);
		// The integer Range excludes its upper bound, so every config entry is equally likely; an
		// empty list makes the indexing throw.
		int count = UnityEngine.Random.Range(0, cavemanConfig.FoodInfos.Count);
		FoodInfo foodInfo = cavemanConfig.FoodInfos[count];

		return SpawnFood(foodInfo.Key, position);
	}
}
