using UnityEngine;

/// <summary>
/// FlightErrorPopup: the debug-build popup that shows an error in the config data; OK closes it.
/// </summary>
public static class FlightErrorPopupPrefab
{
	public static GameObject Build()
	{
		FlightErrorPopup popup = global::Build.Object<FlightErrorPopup>("FlightErrorPopup");
		GameObject root = popup.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		global::Build.Sprite("Background", root, "popup_background");
		popup.messageTextMesh = global::Build.Text("ErrorMessage", root, "");
		popup.okButton = global::Build.Button("OkButton", root, new Vector3(0, -150, 0));
		return root;
	}
}
