// Stands in for Unity's legacy networking: one TCP link to another peer, framed messages read and
// written on background threads.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	internal class NetworkConnection
	{
		internal int player;
		// Closed by this side: whatever still arrives from it is dropped.
		internal bool closed;
		// The other side said goodbye before the link ended.
		internal bool bye;

		private TcpClient client;
		private NetworkStream stream;
		private BlockingCollection<byte[]> outbox = new BlockingCollection<byte[]>();

		internal NetworkConnection(TcpClient client)
		{
			this.client = client;
			client.NoDelay = true;
			stream = client.GetStream();
			new Thread(Write) { IsBackground = true }.Start();
		}

		// Each message is its length (4 bytes, little-endian) and then its bytes.
		internal void Send(byte[] message)
		{
			if (!closed)
			{
				outbox.Add(message);
			}
		}

		// Sends what is queued, then ends the link.
		internal void Close()
		{
			closed = true;
			outbox.CompleteAdding();
		}

		// Hands each message read, and then the end of the link, to the callbacks (on the reading thread).
		internal void Start(Action<NetworkConnection, byte[]> received, Action<NetworkConnection> ended)
		{
			new Thread(() => Read(received, ended)) { IsBackground = true }.Start();
		}

		private void Write()
		{
			try
			{
				foreach (byte[] message in outbox.GetConsumingEnumerable())
				{
					stream.Write(BitConverter.GetBytes(message.Length));
					stream.Write(message);
				}
			}
			catch (Exception)
			{
			}
			client.Close();
		}

		private void Read(Action<NetworkConnection, byte[]> received, Action<NetworkConnection> ended)
		{
			byte[] head = new byte[4];
			try
			{
				while (true)
				{
					stream.ReadExactly(head);
					byte[] message = new byte[BitConverter.ToInt32(head, 0)];
					stream.ReadExactly(message);
					received(this, message);
				}
			}
			catch (Exception)
			{
			}
			ended(this);
		}
	}
}
