// Stands in for Unity's legacy networking: a host that a client may join.
namespace UnityEngine
{
	public sealed class HostData
	{
		public bool useNat;
		public string gameType;
		public string gameName;
		public int connectedPlayers;
		public int playerLimit;
		public string[] ip;
		public int port;
		public bool passwordProtected;
		public string comment;
		public string guid;
	}
}
