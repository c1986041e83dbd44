using UnityEngine;

/// <summary>
/// The pause button of the level's HUD: a tap opens the pause screen, which pauses the game until
/// it is closed. ShowUI shows or hides the button.
/// </summary>
public class PauseButtonController : MonoBehaviour
{
	/// <summary>
	/// The button, a child of this object (tk2dUIItem).
	/// </summary>
	public tk2dUIItem pauseButton;
	public GameObject pauseScreenPrefab;

	private GameObject pauseScreen;

	void Start()
	{
		pauseButton.OnClick += OnPauseButtonClicked;
	}

	void OnDestroy()
	{
		if (pauseButton != null)
		{
			pauseButton.OnClick -= OnPauseButtonClicked;
		}
	}

	public void ShowUI(bool show)
	{
		pauseButton.gameObject.SetActive(show);
	}

	/// <summary>
	/// Opens the pause screen unless one is open already.
	/// </summary>
	public void OpenPauseScreen()
	{
		if (pauseScreen == null)
		{
			pauseScreen = Instantiate(pauseScreenPrefab) as GameObject;
		}
	}

	private void OnPauseButtonClicked()
	{
		OpenPauseScreen();
	}
}
