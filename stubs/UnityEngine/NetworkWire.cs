// Stands in for Unity's legacy networking: the binary form of RPC arguments and state on the wire.
using System;
using System.IO;

namespace UnityEngine
{
	internal static class NetworkWire
	{
		internal static void Write(BinaryWriter w, object value)
		{
			if (value == null)
			{
				w.Write((byte)0);
			}
			else if (value is int || value is Enum)
			{
				w.Write((byte)1);
				w.Write(Convert.ToInt32(value));
			}
			else if (value is float)
			{
				w.Write((byte)2);
				w.Write((float)value);
			}
			else if (value is string)
			{
				w.Write((byte)3);
				w.Write((string)value);
			}
			else if (value is bool)
			{
				w.Write((byte)4);
				w.Write((bool)value);
			}
			else if (value is Vector3)
			{
				w.Write((byte)5);
				Write(w, (Vector3)value);
			}
			else if (value is Quaternion)
			{
				w.Write((byte)6);
				Write(w, (Quaternion)value);
			}
			else if (value is NetworkPlayer)
			{
				w.Write((byte)7);
				w.Write(((NetworkPlayer)value).index);
			}
			else if (value is NetworkViewID)
			{
				w.Write((byte)8);
				Write(w, (NetworkViewID)value);
			}
			else if (value is byte[])
			{
				w.Write((byte)9);
				w.Write(((byte[])value).Length);
				w.Write((byte[])value);
			}
			else if (value is object[])
			{
				w.Write((byte)10);
				Write(w, (object[])value);
			}
			else
			{
				throw new ArgumentException("An RPC cannot send a " + value.GetType().Name);
			}
		}

		internal static void Write(BinaryWriter w, object[] values)
		{
			w.Write(values.Length);
			foreach (object value in values)
			{
				Write(w, value);
			}
		}

		internal static object Read(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 1: return r.ReadInt32();
				case 2: return r.ReadSingle();
				case 3: return r.ReadString();
				case 4: return r.ReadBoolean();
				case 5: return ReadVector3(r);
				case 6: return ReadQuaternion(r);
				case 7: return new NetworkPlayer(r.ReadInt32());
				case 8: return ReadViewID(r);
				case 9: return r.ReadBytes(r.ReadInt32());
				case 10: return ReadArray(r);
				default: return null;
			}
		}

		internal static object[] ReadArray(BinaryReader r)
		{
			object[] values = new object[r.ReadInt32()];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = Read(r);
			}
			return values;
		}

		internal static void Write(BinaryWriter w, Vector3 v)
		{
			w.Write(v.x);
			w.Write(v.y);
			w.Write(v.z);
		}

		internal static Vector3 ReadVector3(BinaryReader r)
		{
			return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		internal static void Write(BinaryWriter w, Quaternion q)
		{
			w.Write(q.x);
			w.Write(q.y);
			w.Write(q.z);
			w.Write(q.w);
		}

		internal static Quaternion ReadQuaternion(BinaryReader r)
		{
			return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		internal static void Write(BinaryWriter w, NetworkViewID id)
		{
			w.Write(id.scene);
			w.Write(id.owner);
			w.Write(id.id);
		}

		internal static NetworkViewID ReadViewID(BinaryReader r)
		{
			return new NetworkViewID(r.ReadBoolean(), r.ReadInt32(), r.ReadInt32());
		}
	}
}
