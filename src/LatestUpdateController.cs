/*
 * Shows the app's build version and, on tap, swaps it for the config's last sync date. Start reads
 * the version from player prefs in the macOS editor or from a native call on iOS and Android, and
 * hides the sync label; each button shows one label and hides the other.
 */
using UnityEngine;

public class LatestUpdateController : MonoBehaviour {
	
	public tk2dTextMesh buildVersion;
	public tk2dTextMesh configLastSync;
	public tk2dUIItem buildVersionButton;
	public tk2dUIItem configLastSyncButton;
	public GameObject buildVersionGO;
	public GameObject configLastSyncGO;
	
	private void Start () {
		buildVersionButton.OnClick += OnBuildVersionClicked;
		configLastSyncButton.OnClick += OnConfigLastSyncButton;
		
		string versionNumber = string.Empty;
		if (Application.platform == RuntimePlatform.OSXEditor) {
			versionNumber = PlayerPrefs.GetString("app_version");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			versionNumber = NativeInterface.CallNativeMethod<string>(this, "AppInfo" ,"bundleVersion");
		}
		else if (Application.platform == RuntimePlatform.Android) {
			versionNumber = NativeInterface.CallNativeMethod<string>(this, "AppInfoHelper" ,"bundleVersion");
		}		
		
		// On any other platform versionNumber stays empty, so the label reads just "v".
		buildVersion.text = "v" + versionNumber;
		buildVersion.Commit();
		
		configLastSyncGO.SetActive(false);
	}
	
	private void Update () {
		
	}
	
	private void OnBuildVersionClicked () {
		configLastSyncGO.SetActive(true);
		
		string lastSyncDate = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.LastSyncDate;
		// A null or empty sync date is shown as placeholder text instead.
		if (lastSyncDate == null || lastSyncDate == string.Empty) {
			lastSyncDate = "Not sync'd yet";
		}
		configLastSync.text = lastSyncDate;
		configLastSync.Commit();
		buildVersionGO.SetActive(false);
	}
	
	private void OnConfigLastSyncButton () {
		buildVersionGO.SetActive(true);
		configLastSyncGO.SetActive(false);
	}
}
