/*
 * Shows the cave and caveman sprites stored in the units asset data under a key; a null or empty
 * key changes nothing.
 */
using UnityEngine;

public class EncyclopediaCavePreviewController : MonoBehaviour {

	public tk2dSprite cavePreview;
	public tk2dSprite cavemanPreview;
	public UnitsAssetData unitsAssetData;

	public void SetPreview(string key)
	{
		if (string.IsNullOrEmpty(key))
			return;

		UnitsAssetData.CavemanAssetData assetData = unitsAssetData.GetCavemanAssetData(key);
		cavePreview.SetSprite(assetData.caveSprite);
		cavemanPreview.SetSprite(assetData.cavemanSprite);
	}
}
