/*
 * Slides the settings panel out and in when it receives AnimateSlideOut and AnimateSlideIn
 * messages. Its items start inactive, are activated on slide-out and are not deactivated on
 * slide-in. While the slider is open they are hidden when the application pauses and shown again
 * on resume. WillCloseSlider is raised on slide-in and SlideOutComplete from OnSlideOutComplete.
 */
using UnityEngine;

public class SettingsSliderController : MonoBehaviour {
	
	public GameObject[] settingsItems;
	
	private bool isSliderOpen = false;
	public System.Action<SettingsSliderController> SlideOutComplete;
	public System.Action<SettingsSliderController> WillCloseSlider;
	
	private Animation slideAnimation;
	
	void Awake() {
		slideAnimation = GetComponent<Animation>();
	}

	// Use this for initialization
	void Start () {	
		foreach(GameObject settingsItem in settingsItems) {
			settingsItem.SetActive(false);
		}
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			if(isSliderOpen)
				HideItems();
		}
		else
		{
			if(isSliderOpen)
				ShowItems();
		}
	}
	
	void AnimateSlideOut () {
		isSliderOpen = true;
		ShowItems ();
		
		slideAnimation.Play("SettingsSlideOut");
	}
	
	void AnimateSlideIn () {
		isSliderOpen = false;
		slideAnimation.Play("SettingsSlideIn");
		
		if(WillCloseSlider != null) {
			WillCloseSlider(this);
		}
	}
	

	void HideItems () {
		foreach(GameObject settingsItem in settingsItems) {
			settingsItem.SetActive(false);		
		}
	}
	
	void ShowItems () {
		foreach(GameObject settingsItem in settingsItems) {
			settingsItem.SetActive(true);
		}	
	}
	
	void OnSlideOutComplete () {
		if(SlideOutComplete != null) {
			SlideOutComplete(this);
		}
	}
}
