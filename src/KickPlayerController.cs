/*
 * Shows one player's name beside a kick button and, only while enabled, turns button clicks into
 * an OnPlayerKick call carrying that name.
 */
using System;
using UnityEngine;

public class KickPlayerController : MonoBehaviour 
{
	public tk2dUIItem kickButton;
	public tk2dTextMesh playerNameTextMesh;

	public string PlayerName {
		// The name is stored only in the text mesh, so Kick reports whatever the label currently
		// shows.
		get { return playerNameTextMesh.text; }
		set { playerNameTextMesh.text = value; }
	}

	private bool showKickButton;
	
	public bool ShowKickButton {
		get { return showKickButton; }
		set {
			showKickButton = value;
			if(value) { // show kick button ;
				kickButton.gameObject.SetActive(value);
			}
			else {
				kickButton.gameObject.SetActive(value);
			}
		}
	}
	
	public Action<string> OnPlayerKick;

	void OnEnable() {
		kickButton.OnClick += Kick;
	}

	void OnDisable() {
		kickButton.OnClick -= Kick;
	}

	void Kick() {
		if(OnPlayerKick != null) {
			OnPlayerKick(PlayerName);
		}
	}
	
}
