using System.IO;
using UnityEngine;

// Reads a packet made by PacketWriter: ReadPacket starts on it and gives its kind, then each Read call
// takes the next value, in the order they were added.
public static class PacketReader
{
	private static BinaryReader reader;

	public static int ReadPacket(byte[] packet)
	{
		reader = new BinaryReader(new MemoryStream(packet));
		return reader.ReadInt32();
	}

	public static bool ReadBool()
	{
		return reader.ReadBoolean();
	}

	public static int ReadInt()
	{
		return reader.ReadInt32();
	}

	public static float ReadFloat()
	{
		return reader.ReadSingle();
	}

	public static string ReadString()
	{
		return reader.ReadString();
	}

	public static Vector3 ReadVector3()
	{
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
