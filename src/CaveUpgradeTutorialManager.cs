/*
 * Runs two one-time cave-upgrade guides and records their progress in PlayerPrefs. The first is a
 * queue of alert popups for upgrade levels the player has not yet been shown. The second is a
 * flower tutorial, offered only in local games. It is armed by an upgrade event; Update then waits
 * for the hero to dance at a cave that is at least 25% upgraded, opens that cave's UI, pauses the
 * game and chains flower alerts loaded by name. Pressing the button after the second alert
 * restores the upgrade button, drops free flowers at the hero and resumes. Hero must be assigned
 * before the flower check runs, because Update reads the components its setter caches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEth;
using UnityEngine;

public class CaveUpgradeTutorialManager : MonoBehaviour
{
    private LootDropper lootDropper;
    private GameObject hero;	
    private HeroStateController heroState;
    private HeroCaveUpgrader heroCaveUpgrader;
    /// <summary>
    /// Passed to every flower alert's AttachAlertBox together with the target cave.
    /// </summary>
    public Rect WorldRect;
    
    /// <summary>
    /// Candidate alerts; DisplayCaveUpgradeAlerts keeps those whose UpgradeId is above the stored
    /// level and not above maxUpgradeId.
    /// </summary>
    public List<CaveUpgradeAlertDetail> AlertDetails = new List<CaveUpgradeAlertDetail>();
    
    /// <summary>
    /// PlayerPrefs key holding the highest UpgradeId whose alert has been shown; Start seeds it to
    /// 1, so a detail with UpgradeId 1 is never selected.
    /// </summary>
    private string CaveUpgradeAlertLevelShown = "CaveUpgradeAlertLevelShown";
    /// <summary>
    /// PlayerPrefs key whose mere presence stops the flower tutorial from arming on later runs;
    /// OnButtonPressed writes it.
    /// </summary>
    private string CaveUpgradeFlowerTutorialShown = "CaveUpgradeFlowerTutorialShown";
    
    public string CaveUpgradeAlertPopupName = "CaveUpgradeAlertPopup";
    public GameObject CaveUpgradeAlertPopUpPrefab;    
    private GameObject popUpInstance;
    private bool prepareToNotifyAboutFlowers = false;

    /// <summary>
    /// Indexed by counter, which reaches index 1, so at least two names are needed.
    /// </summary>
    public List<string> flowerUpgradePrefabNames = new List<string>();
    
    /// <summary>
    /// Limits arming to the first upgrade event received while the tutorial is pending.
    /// </summary>
    private int cavesUpgraded = 0;
    /// <summary>
    /// Set by OnCaveUpgraded and cleared by ShowFlowerTutorial; while it is true, Update polls the
    /// hero every frame.
    /// </summary>
    private bool checkHeroState;
    private float timeUpgrading = 0;
    private CaveController targetCave;
    /// <summary>
    /// Number of flower alerts created so far; once it reaches 2 the chain stops and the next
    /// button press finishes the tutorial.
    /// </summary>
    private int counter = 0;

    /// <summary>
    /// Highest MaxUpgradeId among allowed caves, set in Awake; it caps which alerts may be shown.
    /// </summary>
    private int maxUpgradeId = 1;
    /// <summary>
    /// Alerts still to show in ascending UpgradeId order; OnDismissed consumes them one at a time.
    /// </summary>
    private List<CaveUpgradeAlertDetail> alertDetailsToDisplay = new List<CaveUpgradeAlertDetail>();

    public GameObject Hero
    {
        get { return hero; }
        // Caches the hero's state and upgrader components, so the assigned value must not be null.
        set
        {
            hero = value;
            heroState = hero.GetComponent<HeroStateController>();
            heroCaveUpgrader = hero.GetComponent<HeroCaveUpgrader>();
        }
    }

    void Awake()
    {
        lootDropper = GetComponent<LootDropper>();
        List<CaveStatus> caves = Singleton<GameHandler>.Instance.LevelManager.GetAllowedCaves().ToList();
        // Sorts in descending order so First is the maximum; e.g. caves with 2, 4, 3 sort to 4, 3,
        // 2 and maxUpgradeId becomes 4. First throws if no cave is allowed.
        caves.Sort((CaveStatus x, CaveStatus y) => y.MaxUpgradeId.CompareTo(x.MaxUpgradeId));
        maxUpgradeId = caves.First().MaxUpgradeId;
    }

    void Start()
    {
        // Seeds the shown level to 1 on first launch, so that later GetInt calls return a defined
        // value.
        if (!PlayerPrefs.HasKey(CaveUpgradeAlertLevelShown))
        {
            PlayerPrefs.SetInt(CaveUpgradeAlertLevelShown, 1);
            PlayerPrefs.Save();
        }

        // Treated as local when not networked, or when hosting with no connected clients.
        if (Network.peerType == NetworkPeerType.Disconnected
            || (Network.isServer && Network.connections.Length == 0)) // local game
        {
            if (!PlayerPrefs.HasKey(CaveUpgradeFlowerTutorialShown))
            {
                prepareToNotifyAboutFlowers = true;      
            }
        }
    }

    void Update()
    {
        if (checkHeroState)
        {
            if (heroState.CurrentState.Equals(HeroStateController.HeroState.Dance))
            {
                // Fires only when the upgrader has a cave whose percentage is at least 0.25, e.g.
                // 0.3 triggers and 0.2 keeps waiting.
                if(heroCaveUpgrader.CaveToUpgrade != null && heroCaveUpgrader.CaveToUpgrade.GetPercentage() >= 0.25f)
                {					
                    // Stored for ShowPopUp and OnAlertMoveDownComplete, which anchor alerts to
                    // this cave and read its UI.
                    targetCave = heroCaveUpgrader.CaveToUpgrade.GetComponentInParent<CaveController>();
                    ShowFlowerTutorial();
                }
            }
            else 
            {
                timeUpgrading = 0;
            }
        }		
    }
	
    void OnEnable()
    {
        Messenger<int, string, int>.AddListener("EventCaveUpgradeComplete", OnCaveUpgraded);
        Messenger<int, string, int>.AddListener("EventCaveExperienceMet", OnCaveUpgraded);
    }

    void OnDisable()
    {
        Messenger<int, string, int>.RemoveListener("EventCaveUpgradeComplete", OnCaveUpgraded);
        Messenger<int, string, int>.RemoveListener("EventCaveExperienceMet", OnCaveUpgraded);
        hero = null;
        heroState = null;
        heroCaveUpgrader = null;
    }

    void ShowFlowerTutorial()
    {				
        if (heroCaveUpgrader.CaveToUpgrade == null) return;
        heroCaveUpgrader.CaveToUpgrade.GetComponentInParent<CaveController>().OpenUI();
        // Clearing both flags stops Update from re-triggering the tutorial on the following
        // frames.
        checkHeroState = false;
        prepareToNotifyAboutFlowers = false;
        ShowPopUp();
    }
   
    IEnumerator coShowFlowerTutorial()
    {
        yield return new WaitForSeconds(0.1f);
        var cameraPan = FindObjectOfType(typeof(CameraPanController)) as CameraPanController;
        cameraPan.MoveCamera(heroCaveUpgrader.CaveToUpgrade.gameObject.transform.position);
        Invoke("ShowPopUp", .1f);
    }
    
    void ShowPopUp()
    {
	// The game is paused here and resumed only in OnButtonPressed once the alert chain has
	// finished.
	Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, true, false, true);	
        // On the first call counter is 0, so the first prefab name is used.
        var prefab = Resources.Load(flowerUpgradePrefabNames[counter]) as GameObject;
        var flowerAlertObject = (GameObject)GameObject.Instantiate(prefab);
        var flowerAlert = flowerAlertObject.GetComponent<CaveUpgradeFlowerAlertController>();
        flowerAlert.OnAlertMoveUpComplete += OnAlertMoveUpComplete;
        flowerAlert.OnAlertMoveDownComplete += OnAlertMoveDownComplete;
        flowerAlert.OnAlertButtonPressed += OnButtonPressed;        
        
        flowerAlert.AttachAlertBox(targetCave.gameObject, WorldRect);
        flowerAlert.Hide();
        flowerAlert.ShowAlert();
        var target = targetCave.caveControlsUI;			
        
        // Moves the cave's upgrade button onto the UI layer and position, and disables it so it
        // shows over the tutorial but cannot be pressed; OnButtonPressed reverses all three steps.
        target.upgradeButton.gameObject.ChangeLayerRecursively("UIElements");				
	target.upgradeButton.transform.position = TutorialPointConverter.ConvertToUIPosition(target.upgradeButton.transform.position);	
        target.upgradeButton.button.enabled = false;
        
        counter++;
    }

    /// <summary>
    /// Both upgrade events route here; the cave arguments are ignored and only the first event
    /// counts.
    /// </summary>
    void OnCaveUpgraded(int caveSlotId, string caveKey, int caveLevel)
    {				
        if (prepareToNotifyAboutFlowers && cavesUpgraded < 1)
        {
            cavesUpgraded++; 
            checkHeroState = true;   
        }
    }

    public void DisplayCaveUpgradeAlerts()
    {
        // Example: with the stored level 1, maxUpgradeId 3 and details 2, 3, 4, ids 2 and 3 are
        // queued; 2 is shown and stored now, 3 on the first dismissal, and the second dismissal
        // closes the popup.
        int shownUpgradeId = PlayerPrefs.GetInt(CaveUpgradeAlertLevelShown);
        if(shownUpgradeId < maxUpgradeId)
        {
            alertDetailsToDisplay = AlertDetails.FindAll(item => item.UpgradeId > shownUpgradeId && !(item.UpgradeId > maxUpgradeId));

            if(alertDetailsToDisplay.Count > 0)
            {
                alertDetailsToDisplay.Sort((CaveUpgradeAlertDetail x, CaveUpgradeAlertDetail y) => x.UpgradeId.CompareTo(y.UpgradeId));
                // The popup is created once and reused, so OnDismissed is subscribed only at
                // creation.
                if(popUpInstance == null)
                {				
                    if(CaveUpgradeAlertPopUpPrefab == null)
                    {
                        // for the start upgrade alert when the start scene doesn't have this prefab assigned.
                        CaveUpgradeAlertPopUpPrefab = Resources.Load(CaveUpgradeAlertPopupName) as GameObject;
                    }
                    popUpInstance = (GameObject)GameObject.Instantiate(CaveUpgradeAlertPopUpPrefab);
                    popUpInstance.GetComponent<CaveUpgradeAlertPopupController>().OnDismissed += OnDismissed;
                }

                var alert = alertDetailsToDisplay.First();
                                
                UpdatePopUp(alert);
                popUpInstance.GetComponent<CaveUpgradeAlertPopupController>().Open();
                alertDetailsToDisplay.Remove(alert);
                // The level is saved per alert, so alerts not yet reached show again in a later
                // call.
                PlayerPrefs.SetInt(CaveUpgradeAlertLevelShown, alert.UpgradeId);
                PlayerPrefs.Save();
            }
        }
    }
	
    void UpdatePopUp(CaveUpgradeAlertDetail alertDetail)
	{
		var popupController = popUpInstance.GetComponent<CaveUpgradeAlertPopupController>();
        popupController.UpdateTitle(alertDetail.Title);
        popupController.UpdateHeader(alertDetail.Header);
        popupController.UpdateDescription(alertDetail.Description);
        popupController.UpdateIllustration(alertDetail.IllustrationName);
	}

    void OnDismissed()
    {
        // Shows and records the next queued alert in the already open popup; when the queue is
        // empty, the dismissal closes it.
        if (alertDetailsToDisplay.Count > 0)
        {
            var alert = alertDetailsToDisplay.First();
            UpdatePopUp(alert);
            alertDetailsToDisplay.Remove(alert);
            PlayerPrefs.SetInt(CaveUpgradeAlertLevelShown, alert.UpgradeId);
            PlayerPrefs.Save();
        }
        else
        {
            popUpInstance.GetComponent<CaveUpgradeAlertPopupController>().Close();
        }
    }

    void OnAlertMoveUpComplete(GameObject alert)
    {
    }

    void OnAlertMoveDownComplete(GameObject alert)
    {
        // Replaces the finished alert with the next prefab at the same position until two alerts
        // exist.
        if(counter < 2)
        {
            var prefab = Resources.Load(flowerUpgradePrefabNames[counter]) as GameObject;
            var flowerAlertObject = (GameObject)GameObject.Instantiate(prefab);
            var alertBox = alert.transform.position;
            flowerAlertObject.transform.position = alertBox;
            var flowerAlert = flowerAlertObject.GetComponent<CaveUpgradeFlowerAlertController>();
            flowerAlert.OnAlertMoveUpComplete += OnAlertMoveUpComplete;
            flowerAlert.OnAlertMoveDownComplete += OnAlertMoveDownComplete;
            flowerAlert.OnAlertButtonPressed += OnButtonPressed;        

            flowerAlert.AttachAlertBox(targetCave.gameObject, WorldRect);
            flowerAlert.Hide();
            flowerAlert.ShowAlert();
            counter++;
        }

        // The old alert is destroyed after its move-down animation, whether or not a successor was
        // created.
        Destroy(alert);
    }

    void OnButtonPressed(GameObject alert)
    {
        alert.GetComponent<CaveUpgradeFlowerAlertController>().HideAlert();
        // Before the second alert exists, a press only hides the alert; its move-down completion
        // then spawns the next one.
        if(counter >= 2)
        {
            // Finds the controls UI by type instead of through targetCave, then undoes the layer,
            // position and enabled changes made in ShowPopUp.
            var target = FindObjectOfType(typeof(CaveControlsUIController)) as CaveControlsUIController;
            target.upgradeButton.gameObject.ChangeLayerRecursively("UIButton");	
            target.upgradeButton.transform.position = TutorialPointConverter.ConvertToGameScenePosition(target.upgradeButton.transform.position);
            target.upgradeButton.button.enabled = true;
            var gameController = FindObjectOfType(typeof(GameController)) as GameController;
            var flowerLootData = gameController.CurrentConfigData.GetLoot("flower");
            // Sets throw-force ranges on the shared flower loot data before the drop.
            flowerLootData.MonsterForceXRange = new ForceRange(100, 250);
            flowerLootData.MonsterForceYRange = new ForceRange(100, 500);            
            // The number of free flowers comes from the game config key caveUpgradeFreeFlowers.
            int gives = gameController.CurrentConfigData.IntValueFromGameConfigKey("caveUpgradeFreeFlowers");
            lootDropper.mapLootDropper = gameController.mapLootDropper;
            lootDropper.flowerLootData = flowerLootData;
            lootDropper.FlowerDropValue = gives;
            lootDropper.DropLoot(hero.transform.position);
            
            // The flag is saved only after the drop, so the tutorial arms again on a later run if
            // it is left before this point.
            PlayerPrefs.SetInt(CaveUpgradeFlowerTutorialShown, 1);
            PlayerPrefs.Save();
            Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
        }
    }
}
