using System.IO;
using UnityEngine;

// Builds one packet at a time: BuildPacket starts it with its kind, the Add calls append the values,
// PacketBytes hands out a copy to send. PacketReader reads the values back in the same order.
public static class PacketWriter
{
	private static MemoryStream stream = new MemoryStream();
	private static BinaryWriter writer = new BinaryWriter(stream);

	public static byte[] PacketBytes
	{
		get
		{
			writer.Flush();
			return stream.ToArray();
		}
	}

	public static void BuildPacket(int packetType)
	{
		stream.SetLength(0);
		writer.Write(packetType);
	}

	public static void BuildPacket(PacketType packetType)
	{
		BuildPacket((int)packetType);
	}

	public static void AddBoolean(bool value)
	{
		writer.Write(value);
	}

	public static void AddInt(int value)
	{
		writer.Write(value);
	}

	public static void AddFloat(float value)
	{
		writer.Write(value);
	}

	public static void AddString(string value)
	{
		writer.Write(value ?? string.Empty);
	}

	public static void AddVector3(Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}
}
