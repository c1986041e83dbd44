using System;
using System.Collections.Generic;

// Where to download the asset bundle that holds the asset named Key, and its version.
[Serializable]
public class AssetBundleInfo
{
	public string Key;
	public string URL;
	public int Version;

	public AssetBundleInfo()
	{
	}

	public AssetBundleInfo(Dictionary<string, string> row)
	{
		Key = row.Text("Key");
		URL = row.Text("URL");
		Version = row.Int("Version");
	}
}
