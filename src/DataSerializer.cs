/*
 * Write and Read handle a value's null and type tag, WriteContent and ReadContent the value
 * itself, recursing into arrays, lists, dictionaries and fields; both ends take each type's fields
 * from the cache in Fields, so a string reads back only as the T it was written with and with the
 * same field layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

// Turns game data into a string and back, to send it over the network. Like a binary formatter it
// writes every field of the object and of the objects it holds, and makes objects back without
// calling their constructors; the bytes travel as Base64. Delegates and engine objects are left out.
public static class DataSerializer
{
	/// <summary>
	/// DeclaredOnly because Fields walks the base types itself, so each level's fields, private
	/// ones too, come once.
	/// </summary>
	private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static readonly Dictionary<Type, List<FieldInfo>> fieldsOf = new Dictionary<Type, List<FieldInfo>>();

	public static string SerializeData<T>(T data)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				Write(writer, data, typeof(T));
			}
			// Leaving the writer's block flushes it; ToArray still works on the closed stream.
			return Convert.ToBase64String(stream.ToArray());
		}
	}

	public static T DeserializeData<T>(string data)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(data))))
		{
			return (T)Read(reader, typeof(T));
		}
	}

	private static List<FieldInfo> Fields(Type type)
	{
		List<FieldInfo> fields;
		lock (fieldsOf)
		{
			if (!fieldsOf.TryGetValue(type, out fields))
			{
				fields = new List<FieldInfo>();
				// Derived fields come first; object and ValueType hold nothing to write.
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(FieldFlags))
					{
						// Skipped fields are neither written nor read, so after reading they keep
						// the zero or null of an uninitialised object.
						if ((field.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(field.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
						{
							fields.Add(field);
						}
					}
				}
				fieldsOf[type] = fields;
			}
		}
		return fields;
	}

	private static void Write(BinaryWriter writer, object value, Type declared)
	{
		// A nullable is a presence flag and, if set, the bare content of its underlying type.
		Type underlying = Nullable.GetUnderlyingType(declared);
		if (underlying != null)
		{
			writer.Write(value != null);
			if (value != null)
			{
				WriteContent(writer, value, underlying);
			}
			return;
		}
		// Reference types carry a tag: empty for null, "=" when the object is exactly the declared
		// type, else its assembly-qualified name; a field declared object holding the int 5 is
		// written as int's name, then 5 as a decimal.
		if (!declared.IsValueType)
		{
			if (value == null)
			{
				writer.Write(string.Empty);
				return;
			}
			Type actual = value.GetType();
			writer.Write(actual == declared ? "=" : actual.AssemblyQualifiedName);
			declared = actual;
		}
		WriteContent(writer, value, declared);
	}

	private static object Read(BinaryReader reader, Type declared)
	{
		Type underlying = Nullable.GetUnderlyingType(declared);
		if (underlying != null)
		{
			return reader.ReadBoolean() ? ReadContent(reader, underlying) : null;
		}
		if (!declared.IsValueType)
		{
			string name = reader.ReadString();
			if (name.Length == 0)
			{
				return null;
			}
			// Type.GetType with true throws when the named type cannot be loaded.
			if (name != "=")
			{
				declared = Type.GetType(name, true);
			}
		}
		return ReadContent(reader, declared);
	}

	private static void WriteContent(BinaryWriter writer, object value, Type type)
	{
		if (type.IsEnum)
		{
			// Enums go out as their number in a decimal and come back through long.
			writer.Write(Convert.ToDecimal(value));
			return;
		}
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean:
				writer.Write((bool)value);
				return;
			case TypeCode.Char:
				writer.Write((char)value);
				return;
			case TypeCode.String:
				writer.Write((string)value);
				return;
			// float and double share a double slot; ChangeType turns it back into a float where
			// the type is one.
			case TypeCode.Single:
			case TypeCode.Double:
				writer.Write(Convert.ToDouble(value));
				return;
			case TypeCode.DateTime:
				writer.Write(((DateTime)value).ToBinary());
				return;
			case TypeCode.Object:
				break;
			// Integers and decimal travel as decimal, wide enough for each; a byte 200 is read as
			// decimal 200 and changed back to the byte.
			default:
				writer.Write(Convert.ToDecimal(value));
				return;
		}
		// Arrays, lists and dictionaries write a count, then each item through Write with the
		// declared element type, so subclass items carry their type name.
		if (type.IsArray)
		{
			Array array = (Array)value;
			writer.Write(array.Length);
			foreach (object item in array)
			{
				Write(writer, item, type.GetElementType());
			}
			return;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)value;
			writer.Write(list.Count);
			foreach (object item in list)
			{
				Write(writer, item, type.GetGenericArguments()[0]);
			}
			return;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			IDictionary dictionary = (IDictionary)value;
			Type[] arguments = type.GetGenericArguments();
			writer.Write(dictionary.Count);
			foreach (DictionaryEntry entry in dictionary)
			{
				// Key then value, the order ReadContent reads them.
				Write(writer, entry.Key, arguments[0]);
				Write(writer, entry.Value, arguments[1]);
			}
			return;
		}
		foreach (FieldInfo field in Fields(type))
		{
			Write(writer, field.GetValue(value), field.FieldType);
		}
	}

	private static object ReadContent(BinaryReader reader, Type type)
	{
		if (type.IsEnum)
		{
			return Enum.ToObject(type, (long)reader.ReadDecimal());
		}
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean:
				return reader.ReadBoolean();
			case TypeCode.Char:
				return reader.ReadChar();
			case TypeCode.String:
				return reader.ReadString();
			case TypeCode.Single:
			case TypeCode.Double:
				return Convert.ChangeType(reader.ReadDouble(), type);
			case TypeCode.DateTime:
				return DateTime.FromBinary(reader.ReadInt64());
			case TypeCode.Object:
				break;
			default:
				return Convert.ChangeType(reader.ReadDecimal(), type);
		}
		if (type.IsArray)
		{
			Array array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(Read(reader, type.GetElementType()), i);
			}
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				list.Add(Read(reader, type.GetGenericArguments()[0]));
			}
			return list;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
			Type[] arguments = type.GetGenericArguments();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				object key = Read(reader, arguments[0]);
				dictionary[key] = Read(reader, arguments[1]);
			}
			return dictionary;
		}
		// No constructor or field initialiser runs, so every value comes from the stream; for a
		// struct this is the box SetValue fills and that is returned.
		object result = RuntimeHelpers.GetUninitializedObject(type);
		foreach (FieldInfo field in Fields(type))
		{
			field.SetValue(result, Read(reader, field.FieldType));
		}
		return result;
	}
}
