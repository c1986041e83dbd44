/*
 * Pause popup built on StandardPopupController that wires its sound toggles and buttons in Start
 * and announces its visibility through Messenger events on enable and disable. The SFX and BGM
 * toggles read and write the shared SoundStatus flags. Restart and quit broadcast level events and
 * then call the base Resume, while close lifts the camera gray-out and starts the AnimatePopUp
 * close animation instead. On network clients the restart button is hidden and quit is moved to
 * local y 0.
 */
using UnityEngine;

public class PauseScreenController : StandardPopupController {

	public GameObject buttonSfx;
	public GameObject buttonBgm;
	public GameObject buttonClose;
	public GameObject buttonRestart;
	public GameObject buttonQuit;
	public GameObject buttonHelp;

	public AudioClip toBattleAudioClip;
	public GameObject persistingSoundPrefab;

	public const string EVENT_PAUSE_SCREEN_SHOWN = "EVENT_PAUSE_SCREEN_SHOWN";
	public const string EVENT_PAUSE_SCREEN_HIDDEN = "EVENT_PAUSE_SCREEN_HIDDEN";

	// Use this for initialization
	protected new void Awake () {
		base.Awake();
		// Runs the base Awake first, so this false value is the one that remains after base setup.
		disableBGM = false;
	}

	void OnEnable () {
		Messenger.Broadcast(EVENT_PAUSE_SCREEN_SHOWN, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnDisable () {
		Messenger.Broadcast(EVENT_PAUSE_SCREEN_HIDDEN, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected new void Start () {
		base.Start();

		// Grays out the camera when the popup starts; only ButtonSelectedClose broadcasts the
		// matching cancel event, restart and quit do not.
		Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

		tk2dUIToggleButton sfxButton = buttonSfx.GetComponent<tk2dUIToggleButton>();
		sfxButton.OnToggle += OnToggleSfx;
		sfxButton.IsOn = Singleton<SoundStatus>.Instance.SfxOn;

		tk2dUIToggleButton bgmButton = buttonBgm.GetComponent<tk2dUIToggleButton>();
		bgmButton.OnToggle += OnToggleBgm;
		bgmButton.IsOn = Singleton<SoundStatus>.Instance.BgmOn;

		tk2dUIItem restartButton = buttonRestart.GetComponent<tk2dUIItem>();
		restartButton.OnClick += ButtonSelectedRestart;

		tk2dUIItem quitButton = buttonQuit.GetComponent<tk2dUIItem>();
		quitButton.OnClick += ButtonSelectedQuit;

		tk2dUIItem closeButton = buttonClose.GetComponent<tk2dUIItem>();
		closeButton.OnClick += ButtonSelectedClose;

		tk2dUIItem helpButton = buttonHelp.GetComponent<tk2dUIItem>();
		helpButton.OnClick += ButtonSelectedHelp;

		//Hide restart button for non-host
		if(Network.peerType == NetworkPeerType.Client)
		{
			// Only quit remains on a client, so it is moved to local y 0 while its x and z stay as
			// they are.
			Vector3 pos = buttonQuit.transform.localPosition;
			pos.y = 0f;
			buttonQuit.transform.localPosition = pos;

			buttonRestart.SetActive(false);
		}
	}
	
	private void ButtonSelectedRestart () {
		// Background music is muted before the restart broadcast, and the base Resume is called
		// last.
		Singleton<SoundStatus>.Instance.BgmMute = true;
		Messenger.Broadcast("EventRestartLevel", MessengerMode.DONT_REQUIRE_LISTENER);
		Resume();
	}
	
	private void ButtonSelectedQuit () {
		// Leaves the lobby before broadcasting the quit event, then resumes the same way restart
		// does.
		Singleton<GameHandler>.Instance.LobbyController.Leave();
		Messenger.Broadcast("EventQuitLevel", MessengerMode.DONT_REQUIRE_LISTENER);
		Resume();
	}
	
	private void ButtonSelectedClose () {
		// The close item is disabled before the close animation starts; this path closes through
		// AnimatePopUp rather than calling Resume.
		buttonClose.GetComponent<tk2dUIItem>().enabled = false;
		Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		AnimatePopUp animate = gameObject.GetComponent<AnimatePopUp>();
		animate.ClosePopUp();
	}
	
	private void ButtonSelectedHelp () {
		Singleton<GameHandler>.Instance.UserVoiceHandler.LaunchUserVoice();
	}
	
	private void OnToggleSfx (tk2dUIToggleButton button) {
		Singleton<SoundStatus>.Instance.SfxOn = button.IsOn;
	}
	
	private void OnToggleBgm (tk2dUIToggleButton button) {
		Singleton<SoundStatus>.Instance.BgmOn = button.IsOn;
	}

	private void AddBattleCry () {
		if(Singleton<SoundStatus>.Instance.SfxOn) {
			GameObject persistingSound = (GameObject) Instantiate(persistingSoundPrefab, transform.position, Quaternion.identity);
			PersistingSoundScript script = persistingSound.GetComponent<PersistingSoundScript>();
			script.audioClip = toBattleAudioClip;
		}
	}
}
