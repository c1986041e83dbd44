using UnityEngine;

/// <summary>
/// The map collection asset an object of the level builder shows: set on the asset menu's
/// thumbnails and on the assets placed on the map.
/// </summary>
public class MapAssetObjectInfo : MonoBehaviour
{
	public AssetObject AssetObjectInfo;
}
