// Stands in for Unity's legacy networking: a peer, by index (the server is 0, clients count from 1).
namespace UnityEngine
{
	public struct NetworkPlayer
	{
		internal int index;

		internal NetworkPlayer(int index)
		{
			this.index = index;
		}

		// Every peer is a process on this machine; each shows as its own loopback address, so peers
		// tell one another apart as devices on a LAN do.
		public string ipAddress
		{
			get { return "127.0.0." + (index + 1); }
		}

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index == b.index;
		}

		public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index != b.index;
		}

		public override bool Equals(object other)
		{
			return other is NetworkPlayer && ((NetworkPlayer)other).index == index;
		}

		public override int GetHashCode()
		{
			return index;
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}
}
