using UnityEngine;

public class GSLobbyPlayerLimitController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnPlayerDisconnected(NetworkPlayer player)
	{
		// The limit is recomputed from the remaining connections whenever a player leaves.
		Singleton<GameHandler>.Instance.LobbyController.UpdatePlayerLimit(Network.connections.Length);
	}
}
