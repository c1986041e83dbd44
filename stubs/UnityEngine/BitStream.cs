// Stands in for Unity's legacy networking: the stream that OnSerializeNetworkView writes or reads.
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Serialize here takes only float, Vector3 and Quaternion, while Unity's also takes bool,
	/// char, short, int and network ids.
	/// </summary>
	public class BitStream
	{
		private BinaryWriter writer;
		private BinaryReader reader;

		internal BitStream()
		{
			writer = new BinaryWriter(new MemoryStream());
		}

		internal BitStream(byte[] data)
		{
			reader = new BinaryReader(new MemoryStream(data));
		}

		public bool isWriting
		{
			get { return writer != null; }
		}

		public bool isReading
		{
			get { return reader != null; }
		}

		internal byte[] ToArray()
		{
			return ((MemoryStream)writer.BaseStream).ToArray();
		}

		public void Serialize(ref float value)
		{
			if (isWriting)
			{
				writer.Write(value);
			}
			else
			{
				value = reader.ReadSingle();
			}
		}

		public void Serialize(ref Vector3 value)
		{
			if (isWriting)
			{
				NetworkWire.Write(writer, value);
			}
			else
			{
				value = NetworkWire.ReadVector3(reader);
			}
		}

		public void Serialize(ref Quaternion value)
		{
			if (isWriting)
			{
				NetworkWire.Write(writer, value);
			}
			else
			{
				value = NetworkWire.ReadQuaternion(reader);
			}
		}
	}
}
