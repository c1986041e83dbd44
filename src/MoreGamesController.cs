/*
 * On click, looks up the moreGamesURL value in the game's config XML and, only when running as an
 * iPhone player, passes it to a native helper method; on other platforms the click has no visible
 * effect.
 */
using UnityEngine;

public class MoreGamesController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnButtonClicked;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnButtonClicked () {
		CavemanConfigXML cavemanConfigXml = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml;
		
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			string moreGamesUrl = cavemanConfigXml.StringValueFromGameConfigKey("moreGamesURL");
			NativeInterface.CallNativeMethod(this, "MoreGamesHelper", "openMoreGamesURL:", new object[] {moreGamesUrl});	
		}
	}
}
