// Where an asset bundle is downloaded from, and which version of it is wanted.
public class AssetBundleDownloaderInfo
{
	public string URL;
	public int Version;

	public AssetBundleDownloaderInfo(string url, int version)
	{
		URL = url;
		Version = version;
	}
}
