// Stand-in for UnityEngine.Resources: Load by name gives a prefab from the engine's registry, a TextAsset
// from a file under Engine.ResourcesPath (<name>.txt, .xml, .bytes, ...), or, for other asset types that
// nothing provides (audio and animation clips, materials, sprite collections, ...), a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// null for a GameObject or TextAsset that nothing provides, as in Unity.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			GameObject prefab = Engine.GetPrefab(path);
			if ((object)prefab != null)
			{
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					return prefab;
				}
				if (typeof(Component).IsAssignableFrom(type))
				{
					return prefab.GetComponent(type);
				}
			}
			Object asset;
			if (loaded.TryGetValue((path, type), out asset) && asset != null)
			{
				return asset;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				asset = LoadText(path);
			}
			else if (type != typeof(GameObject) && !type.IsAbstract && typeof(Object).IsAssignableFrom(type))
			{
				asset = Placeholder(path, type);
			}
			if (asset != null)
			{
				loaded[(path, type)] = asset;
			}
			return asset;
		}

		static TextAsset LoadText(string path)
		{
			string file = FindFile(path);
			if (file == null)
			{
				return null;
			}
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		// Each part of the path matched exactly, else ignoring case.
		static string FindFile(string path)
		{
			string dir = Engine.ResourcesPath;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
				if (dir == null)
				{
					return null;
				}
			}
			return Directory.Exists(dir) ? Match(Directory.GetFiles(dir), parts[parts.Length - 1], true) : null;
		}

		static string Match(string[] candidates, string name, bool file)
		{
			foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
			{
				foreach (string candidate in candidates)
				{
					string candidateName = file ? Path.GetFileNameWithoutExtension(candidate) : Path.GetFileName(candidate);
					if (string.Equals(candidateName, name, comparison)
						&& (!file || Array.IndexOf(textExtensions, Path.GetExtension(candidate).ToLowerInvariant()) >= 0))
					{
						return candidate;
					}
				}
			}
			return null;
		}

		// A component placeholder sits on an asset object of its own.
		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(Component).IsAssignableFrom(type))
			{
				return Engine.NewAsset(name).AddComponent(type);
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void Clear()
		{
			foreach (Object asset in loaded.Values)
			{
				GameObject go = (asset as Component)?.gameObject;
				if ((object)go != null)
				{
					go.destroyed = true;
				}
				asset.destroyed = true;
			}
			loaded.Clear();
		}
	}
}
