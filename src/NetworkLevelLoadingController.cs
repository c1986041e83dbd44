using UnityEngine;
using System.Collections;

[RequireComponent( typeof( NetworkView ) )]
public class NetworkLevelLoadingController : MonoBehaviour
{
	/// <summary>
	/// Gameplay RPCs and level-loading RPCs sit in separate groups so each can be cleared alone.
	/// </summary>
	public const int gamePlayDataNetworkGroup = 0;
	public const int levelLoadingDataNetworkGroup = 1;
	private int lastLevelPrefix = 0;
	private string levelToLoad = "aaaa";

	private void Awake()
	{
		GetComponent<NetworkView>().stateSynchronization = NetworkStateSynchronization.Off;
		GetComponent<NetworkView>().observed = null;
	}

	/// <summary>
	/// Loads the level for all clients.
	/// </summary>
	public void LoadNetworkLevel( string level, bool buffered )
	{
		if ( Network.peerType == NetworkPeerType.Disconnected )
		{
			return;
		}

		// Clears buffered RPCs of both groups so players joining later don't replay the old
		// level's calls.
		Network.RemoveRPCsInGroup( gamePlayDataNetworkGroup );
		Network.RemoveRPCsInGroup( levelLoadingDataNetworkGroup );
		if ( buffered )
		{
			// Every peer loads the same prefix, one above the last, keeping network IDs of the old
			// and new level apart.
			GetComponent<NetworkView>().RPC( "LoadLevel", RPCMode.OthersBuffered, level, lastLevelPrefix + 1 );
		}
		else
		{
			GetComponent<NetworkView>().RPC( "LoadLevel", RPCMode.Others, level, lastLevelPrefix + 1 );
		}

		LoadLevel( level, lastLevelPrefix + 1 );
	}
	
	/// <summary>
	/// Loads the level.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="levelPrefix">Level prefix.</param>
	[RPC]
	private void LoadLevel( string level, int levelPrefix )
	{
		// Moves this view to the loading group while the scene changes.
		GetComponent<NetworkView>().group = levelLoadingDataNetworkGroup;

		levelToLoad = level;
		lastLevelPrefix = levelPrefix;
		Network.SetLevelPrefix( levelPrefix );
	
		// There is no reason to send any more data over the network on the default channel,
		// because we are about to load the level, thus all those objects will get deleted anyway!
		Network.SetSendingEnabled( gamePlayDataNetworkGroup, false );
	
		// Disable all sending on the level loading channel as well
		Network.SetSendingEnabled( levelLoadingDataNetworkGroup, false );
		
		// Stop receiving because objects will be removed anyway
		// We want to stop in the same frame the other clients get out of the other room into the fade room
		Network.isMessageQueueRunning = false;

		// Sending and the message queue stay off until OnLevelWasLoaded confirms the scene name.
		Singleton<GameHandler>.Instance.LoadScene( level, true );
	}

	// What happens after the level has loaded
	private IEnumerator OnLevelWasLoaded( int level )
	{
		// On a name mismatch sending and the queue remain off.
		if ( levelToLoad != Application.loadedLevelName )
		{
			//something went wrong!
			yield return null;		
		}
		else
		{
			Network.SetSendingEnabled( gamePlayDataNetworkGroup, true );
			Network.SetSendingEnabled( levelLoadingDataNetworkGroup, true );
			// Resumes receiving only after a frame ends, so objects in the new scene have started
			// first.
			yield return new WaitForEndOfFrame();
			Network.isMessageQueueRunning = true;
			GetComponent<NetworkView>().group = gamePlayDataNetworkGroup;
		}
		
	}
}
