/*
 * Stacks the item buttons whose keys are available and hides the rest. It then picks a background
 * clip and position for that count and sizes the slider to match. ItemHudController fills
 * availableItemKeys and calls Layout from its Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemHudLayoutController : MonoBehaviour {

	[System.Serializable]
	public struct HudSetting{
		public string key;
		public float backgroundClipY;
		public float backgroundLocalPosY;
	}

	public List<ItemHudItemController> items;
	public List<string> availableItemKeys;

	/// <summary>
	/// Entries are picked by position: n visible items use entry n - 1, so the list needs one entry
	/// per possible count. Layout does not read key.
	/// </summary>
	public List<HudSetting> backgroundSetup;

	public float itemSizeY;
	public float itemSpacing;
	public float firstItemPositionY;

	public float itemPositionX;
	public float itemPositionZ;

	public tk2dClippedSprite background;
	public ItemMainHudSlider slider;

	public void Layout(){
		// An empty key list leaves every item active or inactive as it was.
		if(availableItemKeys.Count == 0)
			return;

		// availableKeyIdx is one more than the number of items placed so far. Each placed item
		// sits (idx - 1) * (spacing + size) above firstItemPositionY, so the third sits 2 *
		// (spacing + size) up.
		int availableKeyIdx = 1;
		foreach(var item in items){
			if(availableItemKeys.Contains(item.itemKey)){
                item.gameObject.SetActive(true);

				if(availableKeyIdx == 1){
                    item.transform.localPosition = new Vector3(itemPositionX, firstItemPositionY, itemPositionZ);
				}else{
                    item.transform.localPosition = new Vector3(itemPositionX, firstItemPositionY + ((availableKeyIdx - 1) * (itemSpacing + itemSizeY)), itemPositionZ);
				}

				availableKeyIdx++;
			}else{
                item.gameObject.SetActive(false);
			}
		}


		if(availableKeyIdx == 1)
			return;

		//search setting
		var setting = backgroundSetup[availableKeyIdx - 2];

		//update background
        background.clipBottomLeft = new Vector2(0, setting.backgroundClipY);

		var bgLocalPos = background.transform.localPosition;
        bgLocalPos.y = setting.backgroundLocalPosY;

        background.transform.localPosition = bgLocalPos;
        Bounds bounds = background.GetUntrimmedBounds();

        // Example with 3 items, size 60, spacing 10 and background y 20: 3 * 70 + 30 + 10 - 20 =
        // 230.
        slider.sliderHeight = ((availableKeyIdx - 1) * (itemSpacing + itemSizeY)) + (itemSizeY/2.0f) + itemSpacing - setting.backgroundLocalPosY;

		slider.backgroundFixedClipY = setting.backgroundClipY;
	}

}
