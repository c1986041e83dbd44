using System;
using UnityEngine;

// Tells which assets come in downloadable asset bundles. This build carries all its assets, so it
// uses no bundles: every bundle counts as downloaded and there is nothing to download.
public class AssetsChecker : MonoBehaviour
{
	public bool useAssetBundle;

	public bool AllBundlesDownloaded()
	{
		return true;
	}

	public void DownloadAllAssetBundles(bool showProgress)
	{
	}

	// Null when the config names no bundle for the asset.
	public AssetBundleInfo GetAssetBundleInfo(string assetKey)
	{
		AssetBundleInfo[] infos = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.AssetBundleInfos;
		return infos == null ? null : Array.Find(infos, info => info.Key == assetKey);
	}
}
