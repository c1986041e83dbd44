// Stands in for Unity's legacy networking: who sent a network message and when.
namespace UnityEngine
{
	public struct NetworkMessageInfo
	{
		private NetworkPlayer senderPlayer;
		private double time;

		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp)
		{
			senderPlayer = sender;
			time = timestamp;
		}

		public NetworkPlayer sender
		{
			get { return senderPlayer; }
		}

		public double timestamp
		{
			get { return time; }
		}
	}
}
