/*
 * Forwards move requests to the slider. When a move finishes, it sets
 * ItemHudController.IsSliderOut to true after moving up and false after moving down. Slider events
 * are attached only while enabled.
 */
using UnityEngine;

public class ItemMainHudController : MonoBehaviour {

	public ItemMainHudSlider slider;
	public ItemHudController itemHudController;

	void Awake(){
        
	}

	void OnEnable(){
		slider.OnMoveUpComplete += OnMoveUpComplete;
		slider.OnMoveDownComplete += OnMoveDownComplete;
	}

	void OnDisable(){
		slider.OnMoveUpComplete -= OnMoveUpComplete;
		slider.OnMoveDownComplete -= OnMoveDownComplete;
	}
	
	public void MoveUp(){
		slider.MoveUp();
	}
	
	public void MoveDown(){
		slider.MoveDown();
	}

	void OnMoveUpComplete(){
		if(itemHudController != null)
			itemHudController.IsSliderOut = true;
	}

	void OnMoveDownComplete(){
		if(itemHudController != null)
			itemHudController.IsSliderOut = false;
	}
}
