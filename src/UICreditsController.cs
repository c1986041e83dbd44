/*
 * Credits popup that keeps background music playing and grays out the camera behind it. The email
 * handler is attached on enable and detached on disable. Closing cancels the gray-out and animates
 * the popup away; when that finishes, the gray-out camera's z order goes back.
 */
using UnityEngine;

public class UICreditsController : StandardPopupController {
	public GameObject buttonClose;
	public tk2dUIItem emailUDIDButton;
	
	protected void Awake () {
		base.Awake();
		// Set after base.Awake, so this value is the one left in place.
		disableBGM = false;
	}
	
	private void OnEnable () {
		emailUDIDButton.OnClick += onEmailUDIDButtonClicked;
	}
	
	private void OnDisable () {
		emailUDIDButton.OnClick -= onEmailUDIDButtonClicked;
	}
	
	protected void Start () {
		base.Start();
		Messenger<bool>.Broadcast ("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		tk2dUIItem buttonCloseUItem = buttonClose.GetComponent<tk2dUIItem>();
		buttonCloseUItem.OnClick += ButtonSelectedClose;
		
		// Raises the gray-out camera to -12.5; OnClosePopupFinished sets it back to -5.
		Messenger<float>.Broadcast("EventUpdateGrayoutCameraZOrder", -12.5f, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void ButtonSelectedClose () {
		// Disabling the close item keeps repeated clicks from closing the popup twice.
		buttonClose.GetComponent<tk2dUIItem>().enabled = false;
		Messenger<bool>.Broadcast ("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		AnimatePopUp animatePopUp = GetComponent<AnimatePopUp>();
		animatePopUp.ClosePopUp();
	}
	
	private void onEmailUDIDButtonClicked () {
		NativeInterface.CallNativeMethod(this, "MailUDID", "mailUDID");
	}
	
	public override void OnClosePopupFinished () {
		Messenger<float>.Broadcast("EventUpdateGrayoutCameraZOrder", -5f, MessengerMode.DONT_REQUIRE_LISTENER);
		base.OnClosePopupFinished();
	}
}
