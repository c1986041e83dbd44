using UnityEngine;

public class MenuButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		tk2dUIItem menuButton = (tk2dUIItem)base.GetComponent("tk2dUIItem");
		menuButton.OnClick += MenuButtonClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void MenuButtonClicked ()
	{
		// Returns to the Landing scene, which must be listed in the build settings.
		Application.LoadLevel("Landing");
	}
}
