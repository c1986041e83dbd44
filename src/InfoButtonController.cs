using UnityEngine;

/// <summary>
/// The info button: opens the encyclopedia, unless it is open already.
/// </summary>
public class InfoButtonController : MonoBehaviour
{
	public const string EVENT_INFO_BUTTON_CLICKED = "EVENT_INFO_BUTTON_CLICKED";

	public GameObject encyclopediaPrefab;

	private GameObject encyclopedia;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += OnButtonClicked;
	}

	private void OnButtonClicked()
	{
		Messenger.Broadcast(EVENT_INFO_BUTTON_CLICKED, MessengerMode.DONT_REQUIRE_LISTENER);
		if (encyclopedia == null)
		{
			encyclopedia = Instantiate(encyclopediaPrefab) as GameObject;
		}
	}
}
