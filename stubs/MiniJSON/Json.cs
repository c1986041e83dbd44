// Stand-in for MiniJSON.Json: JSON text to and from Dictionary<string, object>, List<object>, string, long, double, bool and null, handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Returns null for text that is not JSON, as MiniJSON does.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return ToObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					Write(writer, obj);
				}
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToObject(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToObject(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					string text = element.GetRawText();
					long integer;
					// MiniJSON returns a long for any number text without '.', so 1e5 or an
					// integer beyond long's range comes out as 0 there but as a double here.
					if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) == -1 && element.TryGetInt64(out integer))
					{
						return integer;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// As MiniJSON: lists, dictionaries, strings, bools and numbers as such; anything else as its text.
		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is IList)
			{
				writer.WriteStartArray();
				foreach (object item in (IList)value)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				IDictionary dictionary = (IDictionary)value;
				foreach (object key in dictionary.Keys)
				{
					writer.WritePropertyName(key.ToString());
					Write(writer, dictionary[key]);
				}
				writer.WriteEndObject();
			}
			else if (value is float || value is double || value is decimal)
			{
				double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(number) || double.IsInfinity(number))
				{
					// MiniJSON writes NaN and infinities bare; here they become quoted strings
					// such as "NaN".
					writer.WriteStringValue(number.ToString(CultureInfo.InvariantCulture));
				}
				else if (value is float)
				{
					writer.WriteNumberValue((float)value);
				}
				else
				{
					writer.WriteNumberValue(number);
				}
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (value is ulong)
			{
				writer.WriteNumberValue((ulong)value);
			}
			else
			{
				writer.WriteStringValue(value.ToString());
			}
		}
	}
}
