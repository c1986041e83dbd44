// Stands in for Unity's legacy networking: why a connection ended.
namespace UnityEngine
{
	public enum NetworkDisconnection
	{
		LostConnection = 20,
		Disconnected = 19
	}
}
