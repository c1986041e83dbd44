using UnityEngine;

public static class NetworkViewExtensions
{
	// Sends a packet from PacketWriter as an RPC: the receiver takes (int packetType, byte[] packet)
	// followed by the extra arguments.
	public static void SendPacket(this NetworkView view, string methodName, RPCMode mode, int packetType, byte[] packet, params object[] args)
	{
		object[] all = new object[args.Length + 2];
		all[0] = packetType;
		all[1] = packet;
		args.CopyTo(all, 2);
		view.RPC(methodName, mode, all);
	}
}
