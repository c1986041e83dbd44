// Stand-in for UnityEngine.AssetBundle: a text list of asset names (first is main), loaded through Resources.Load; an asset only bundles hold is registered by the start as "AssetBundles/<name>".
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<string> assetNames = new List<string>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			foreach (string line in Encoding.UTF8.GetString(binary).Split('\n'))
			{
				string assetName = line.Trim().TrimStart('\uFEFF');
				if (assetName.Length > 0)
				{
					bundle.assetNames.Add(assetName);
				}
			}
			bundle.name = bundle.assetNames.Count > 0 ? bundle.assetNames[0] : "";
			return bundle;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return LoadFromMemory(binary);
		}

		public Object mainAsset
		{
			get { return assetNames.Count > 0 ? Load(assetNames[0]) : null; }
		}

		public bool Contains(string name)
		{
			return assetNames.Contains(name);
		}

		// Where the start registers the assets that only bundles hold, out of Resources.Load's reach.
		public const string BundledOnly = "AssetBundles/";

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			return Contains(name) ? Resources.Load(BundledOnly + name, type) ?? Resources.Load(name, type) : null;
		}

		public Object LoadAsset(string name)
		{
			return Load(name);
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return Load(name, typeof(T)) as T;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
