// Stand-in for UnityEngine.PlayerPrefs: int, float and string values by key, kept in
// <persistentDataPath>/PlayerPrefs.json (written on each change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = Read();
				}
				return values;
			}
		}

		// The file holds { key: [type, value] } with type "int", "float" or "string".
		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
			{
				return read;
			}
			Dictionary<string, string[]> stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
			foreach (KeyValuePair<string, string[]> entry in stored)
			{
				string type = entry.Value[0];
				string text = entry.Value[1];
				read[entry.Key] = type == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
					: type == "float" ? (object)float.Parse(text, CultureInfo.InvariantCulture)
					: text;
			}
			return read;
		}

		public static void Save()
		{
			SortedDictionary<string, string[]> stored = new SortedDictionary<string, string[]>();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				object v = entry.Value;
				stored[entry.Key] = v is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
					: v is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) }
					: new[] { "string", (string)v };
			}
			File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
		}

		// Drops the cache so the next use reads the file again.
		internal static void Reload()
		{
			values = null;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set writes the file at once, unlike Unity, which keeps changes in memory until
			// Save or quit.
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
