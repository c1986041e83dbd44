// Stands in for Unity's legacy networking: how a NetworkView streams its observed state.
namespace UnityEngine
{
	public enum NetworkStateSynchronization
	{
		Off = 0,
		ReliableDeltaCompressed = 1,
		Unreliable = 2
	}
}
