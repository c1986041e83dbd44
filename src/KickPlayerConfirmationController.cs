using System;
using UnityEngine;

// Asks the host whether to kick the named player. Yes or No reports the answer and closes the popup.
public class KickPlayerConfirmationController : MonoBehaviour
{
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public tk2dTextMesh messageTextMesh;
	public string messageFormat = "Kick {0} from the lobby?";

	public Action OnYes;
	public Action OnNo;

	private string playerName = string.Empty;

	public string PlayerName
	{
		get
		{
			return playerName;
		}

		set
		{
			playerName = value;
			messageTextMesh.text = string.Format(messageFormat, value);
			messageTextMesh.Commit();
		}
	}

	private void OnEnable()
	{
		yesButton.OnClick += OnYesClick;
		noButton.OnClick += OnNoClick;
	}

	private void OnDisable()
	{
		yesButton.OnClick -= OnYesClick;
		noButton.OnClick -= OnNoClick;
	}

	private void OnYesClick()
	{
		if (OnYes != null)
		{
			OnYes();
		}
		Destroy(gameObject);
	}

	private void OnNoClick()
	{
		if (OnNo != null)
		{
			OnNo();
		}
		Destroy(gameObject);
	}
}
