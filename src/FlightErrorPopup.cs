using UnityEngine;

// Debug-build popup that shows an error found in the config ("flights") data; OK closes it.
public class FlightErrorPopup : MonoBehaviour
{
	public tk2dTextMesh messageTextMesh;
	public tk2dUIItem okButton;

	public string ErrorMessage
	{
		get
		{
			return messageTextMesh.text;
		}

		set
		{
			messageTextMesh.text = value;
			messageTextMesh.Commit();
		}
	}

	private void OnEnable()
	{
		okButton.OnClick += OnOkClick;
	}

	private void OnDisable()
	{
		okButton.OnClick -= OnOkClick;
	}

	private void OnOkClick()
	{
		Destroy(gameObject);
	}
}
