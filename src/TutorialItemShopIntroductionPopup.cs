/*
 * Opens an item-shop introduction popup on Start and reports its open and close through two
 * actions. It closes either straight from the close button or, for the dust button, once the press
 * has pushed it down and the dust settles. At the close end it notifies and destroys itself, and
 * UpdateFlowersToGiveText rewrites the second description line with an amount.
 */
using UnityEngine;
using System;

public class TutorialItemShopIntroductionPopup : MonoBehaviour
{
	public AnimatePopUp animatePopup;
	public tk2dUIItem closeButton;
	public ButtonWithDustController buttonWithDust;
	public tk2dTextMesh description2TextMesh;


	public Action OnIntroPopupOpen;
	public Action OnIntroPopupClose;
	
	void Awake()
	{
		animatePopup.OnOpenPopUpFinished += OnPopupOpen;
		animatePopup.OnClosePopUpFinished += OnPopupClose;

		closeButton.OnClickUIItem += OnClick;
		buttonWithDust.OnButtonPressed += OnButtonClicked;
		buttonWithDust.OnDustSettled += OnDustSettled;
	}
	
	void Start()
	{
		animatePopup.OpenPopUp();
	}

	void Update()
	{
	}
	
	void OnPopupOpen()
	{
		if (OnIntroPopupOpen != null)
			OnIntroPopupOpen();
	}

	void OnPopupClose()
	{
		if (OnIntroPopupClose != null)
			OnIntroPopupClose();

		Destroy(gameObject);
	}

	void OnClick(tk2dUIItem item)
	{
		animatePopup.ClosePopUp();
	}


	void OnButtonClicked(){
		// Closing is left to OnDustSettled, so the press only starts the push-down.
		buttonWithDust.PushDown();
	}

	void OnDustSettled()
	{
		animatePopup.ClosePopUp();
	}

	public void UpdateFlowersToGiveText(int amount)
	{
		// For an amount of 50, this reads "...we'll give 50 additional flowers!".
		description2TextMesh.text = "Since this is the first time, we'll give " + amount + " additional flowers!";
		description2TextMesh.Commit();
	}
}
