/*
 * Neither the network instantiation hook nor AddCustomization does any work.
 */
using UnityEngine;

public class NetworkMonsterCustomizationController : MonoBehaviour 
{
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
	}

	public void AddCustomization()
	{
	}
}
