using System.Collections.Generic;
using UnityEngine;

// Loads asset bundles through WWW (from the cache, or downloaded) and keeps each one by its URL, so
// a bundle is loaded once; a newer version asked for replaces the kept one.
public class AssetBundleManager : Singleton<AssetBundleManager>
{
	private class KeptBundle
	{
		public int version;
		public AssetBundle bundle;
	}

	private Dictionary<string, KeptBundle> bundles = new Dictionary<string, KeptBundle>();

	// Null when the bundle cannot be loaded.
	public AssetBundle GetAssetBundle(AssetBundleDownloaderInfo info)
	{
		KeptBundle kept;
		if (bundles.TryGetValue(info.URL, out kept) && kept.version >= info.Version)
		{
			return kept.bundle;
		}
		if (kept != null && kept.bundle != null)
		{
			kept.bundle.Unload(false);
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(info.URL, info.Version))
		{
			// The callers need the bundle now, so this waits for the load to finish.
			while (!www.isDone)
			{
			}
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("Asset bundle " + info.URL + " failed to load: " + www.error);
				return null;
			}
			kept = new KeptBundle { version = info.Version, bundle = www.assetBundle };
		}
		bundles[info.URL] = kept;
		return kept.bundle;
	}
}
