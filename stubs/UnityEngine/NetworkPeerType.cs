// Stands in for Unity's legacy networking: what this peer is.
namespace UnityEngine
{
	public enum NetworkPeerType
	{
		Disconnected = 0,
		Server = 1,
		Client = 2,
		Connecting = 3
	}
}
