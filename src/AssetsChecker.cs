using System;
using System.Collections.Generic;
using UnityEngine;

// Downloads the asset bundles the config's AssetBundles table names (the theme collections that
// stages 5 and above need) through AssetBundleManager, and tells whether they are all here.
public class AssetsChecker : MonoBehaviour
{
	// This build gets the theme collections from asset bundles.
	public bool useAssetBundle = true;

	// The URL and version of each bundle downloaded in this run.
	private HashSet<string> downloaded = new HashSet<string>();

	public bool AllBundlesDownloaded()
	{
		return Array.TrueForAll(BundleInfos(), info => downloaded.Contains(info.URL + "#" + info.Version));
	}

	// Each bundle not yet here is downloaded now; one that fails is left for the next call.
	// showProgress asks for a progress display, which this build has none of.
	public void DownloadAllAssetBundles(bool showProgress)
	{
		foreach (AssetBundleInfo info in BundleInfos())
		{
			string id = info.URL + "#" + info.Version;
			if (!downloaded.Contains(id) && Singleton<AssetBundleManager>.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(info.URL, info.Version)) != null)
			{
				downloaded.Add(id);
			}
		}
	}

	// Null when the config names no bundle for the asset.
	public AssetBundleInfo GetAssetBundleInfo(string assetKey)
	{
		return Array.Find(BundleInfos(), info => info.Key == assetKey);
	}

	private AssetBundleInfo[] BundleInfos()
	{
		return Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.AssetBundleInfos ?? new AssetBundleInfo[0];
	}
}
