/*
 * Drives the settings wifi toggle that controls the lobby. The toggle state is saved in
 * PlayerPrefs under WIFI_BUTTON_STATUS_KEY as 1 for on and 0 for off, and defaults to on. The
 * campfire controller reports whether a local connection is available. Losing it forces the toggle
 * off, closes the lobby and disables the toggle; regaining it restores the saved state. After the
 * settings slider slides out, an offline popup explains why the lobby is not available.
 */
using UnityEngine;
using System;

public class WifiButtonController : MonoBehaviour
{
    public const string WIFI_BUTTON_STATUS_KEY = "WIFI_BUTTON_STATUS";
    public const string WIFI_BUTTON_OFFLINE_MESSAGE_1 = "Oops! Looks like your \nin airplane mode or \nwifi toggle is off.";
    public const string WIFI_BUTTON_OFFLINE_MESSAGE_2 = "Oops! Please enable \nyour wifi toggle \nto enter lobby.";

    public GameObject offlinePopUp;

    private LobbyHandler lobbyHandler;
    private SettingsButtonController settingsButtonController;
    private CampfireController campfireController;

    private tk2dUIToggleButton wifiToggle;

    private bool mark;
    private bool localConnectionAvailable;
    /// <summary>
    /// mark is cleared on each enable, so the first report after enabling always applies even if it
    /// equals the stored value. After that, only changes apply.
    /// </summary>
    private bool LocalConnectionAvailable {
        get {
            return localConnectionAvailable;
        }
        set {
            if (localConnectionAvailable != value || !mark) {
                mark = true;
                localConnectionAvailable = value;
                if (value) {
                    SetWifiToggleFromPlayerPref();
                    offlinePopUp.SetActive(false);

                } else {
                    // This sets the toggle's visual state only; the saved preference stays as it
                    // was.
                    wifiToggle.IsOn = false;
                    lobbyHandler.CloseLobby();
                }

                // The toggle component is disabled while offline, so it cannot be switched back
                // on.
                wifiToggle.enabled = value;
            }
        }
    }

    private void Awake() {
        this.lobbyHandler = FindObjectOfType<LobbyHandler>();
        this.settingsButtonController = FindObjectOfType<SettingsButtonController>();
        this.campfireController = FindObjectOfType<CampfireController>();
        
    }

    private void OnEnable() {
        mark = false;
        this.wifiToggle = transform.GetComponent<tk2dUIToggleButton>();
        SetWifiToggleFromPlayerPref();

        if (campfireController != null) {
            campfireController.OnLocalConnectionAvailable += OnLocalConnectionAvailable;
        }
    }

    private void OnDisable() {
        offlinePopUp.SetActive(false);
        if (campfireController != null) {
            campfireController.OnLocalConnectionAvailable -= OnLocalConnectionAvailable;
        }
    }

    private void Start() {
        SettingsSliderController slider = transform.GetComponentInParent<SettingsSliderController>();
        slider.SlideOutComplete += OnSlideOutComplete;
        slider.WillCloseSlider += OnWillCloseSlider;
        wifiToggle.OnToggle += this.OnWifiToggleClicked;
    }

    private void OnSlideOutComplete(SettingsSliderController sender) {

        // Returns early only when a settings controller exists and its openWifiPopup is false;
        // with no controller found, the popup logic still runs.
        if (settingsButtonController != null && !settingsButtonController.openWifiPopup) {
            return;
        }

        // Before any report, the field is still false, so the first message is shown. Message 2 is
        // shown when connected but the toggle is off; connected with the toggle on shows nothing.
        if (!LocalConnectionAvailable) {
            offlinePopUp.transform.localPosition = this.transform.localPosition;
            offlinePopUp.SetActive(true);

            offlinePopUp.GetComponentInChildren<tk2dTextMesh>().text = WIFI_BUTTON_OFFLINE_MESSAGE_1;
            offlinePopUp.GetComponent<Animation>().Play("OfflineModePopUpSlideIn");

        }
        else if (LocalConnectionAvailable && !wifiToggle.IsOn) {
            offlinePopUp.transform.localPosition = this.transform.localPosition;
            offlinePopUp.SetActive(true);

            offlinePopUp.GetComponentInChildren<tk2dTextMesh>().text = WIFI_BUTTON_OFFLINE_MESSAGE_2;
            offlinePopUp.GetComponent<Animation>().Play("OfflineModePopUpSlideIn");

        }

    }

    private void OnWillCloseSlider(SettingsSliderController sender) {
        offlinePopUp.SetActive( false );
    }

    /// <summary>
    /// On creates the lobby and saves 1. Off closes the lobby if hosting, disconnects it if a
    /// client, and otherwise only saves 0.
    /// </summary>
    private void OnWifiToggleClicked(tk2dUIToggleButton button) {

        if ( button.IsOn ) {
            lobbyHandler.CreateLobby();
            PlayerPrefs.SetInt( WIFI_BUTTON_STATUS_KEY, 1 );
            offlinePopUp.SetActive(false);
        }
        else {

            if(Network.peerType == NetworkPeerType.Server) {
                lobbyHandler.CloseLobby();
            }
            else if(Network.peerType == NetworkPeerType.Client) {
                lobbyHandler.DisconnectLobby();
            }
            PlayerPrefs.SetInt( WIFI_BUTTON_STATUS_KEY, 0 );
        }
        PlayerPrefs.Save();
    }


    private void SetWifiToggleFromPlayerPref() {

        if ( PlayerPrefs.HasKey( WIFI_BUTTON_STATUS_KEY ) ) {
            // Any nonzero saved value means on.
            wifiToggle.IsOn = Convert.ToBoolean(PlayerPrefs.GetInt( WIFI_BUTTON_STATUS_KEY ));
        }
        else {
            this.wifiToggle.IsOn = true;
            PlayerPrefs.SetInt( WIFI_BUTTON_STATUS_KEY, 1 );
            PlayerPrefs.Save();
        }
    }

    private void OnLocalConnectionAvailable(bool value) {
        LocalConnectionAvailable = value;
    }
}
