using UnityEngine;

/// <summary>
/// Opens the UserVoice help screen when this object's UI item is clicked.
/// </summary>
public class HelpButtonController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnButtonClicked;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void OnButtonClicked() {
		Singleton<GameHandler>.Instance.UserVoiceHandler.LaunchUserVoice();
	}
}
