using UnityEngine;

/// <summary>
/// Pauses the level when the player switches to another app: the pause screen is open on return.
/// Switched off (disabled) where a pause screen must not come up, as behind the defeat screen.
/// </summary>
public class MultitaskController : MonoBehaviour
{
	public PauseButtonController pauseButtonController;

	void OnApplicationPause(bool paused)
	{
		if (!paused || !enabled)
		{
			return;
		}
		if (pauseButtonController == null)
		{
			pauseButtonController = FindObjectOfType<PauseButtonController>();
		}
		if (pauseButtonController != null)
		{
			pauseButtonController.OpenPauseScreen();
		}
	}
}
