// Stands in for Unity's legacy networking: the result of starting a server or a connection.
namespace UnityEngine
{
	public enum NetworkConnectionError
	{
		NoError = 0,
		ConnectionFailed = 15,
		AlreadyConnectedToServer = 16,
		TooManyConnectedPlayers = 18,
		AlreadyConnectedToAnotherServer = -1,
		CreateSocketOrThreadFailure = -2,
		IncorrectParameters = -3,
		EmptyConnectTarget = -4
	}
}
