/*
 * Waits for a message that a wave has entered the combat zone and, one second later, shows an
 * alert for a monster the player has not seen before, then records that monster in the save data.
 * Config and UserSaveData must be assigned before any wave message arrives, because OnNewWave uses
 * both without checks. Clicking the alert broadcasts a popup request that carries the stats
 * prefab, the monster data and the multiplayer flag.
 */
using UnityEngine;
using System.Collections;

public class NewMonsterManager : MonoBehaviour
{
    private CavemanConfigXML config;
    private UserSaveData userSaveData;

    public GameObject newMonsterAlertPrefab;
    public GameObject newMonsterStatsPopUpPrefab;

    public bool multiplayerEnabled = false;
    public bool forcedSpawn = false;

    private GameObject alert;
    /// <summary>
    /// Starts empty so that the first real key always differs, and holds the last key handled so
    /// that repeated messages for the same wave are dropped.
    /// </summary>
    private string currentMonsterKey = string.Empty;

    public CavemanConfigXML Config
    {
        set
        {
            config = value;
        }
    }

    public UserSaveData UserSaveData
    {
        set
        {
            userSaveData = value;
        }
    }

    public NewMonsterManager()
    {

    }

    void Start()
    {
        // If the peer is neither server, client nor disconnected (for example while still
        // connecting), the value set in the inspector is kept.
        if (Network.isServer || Network.isClient)
        {
            multiplayerEnabled = true;
        }
        else if (Network.peerType == NetworkPeerType.Disconnected)
        {
            multiplayerEnabled = false;
        }
    }

    void Destroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnEnterCombatZone);
    }
    void OnDisable()
    {
        Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnEnterCombatZone);
    }

    private void OnEnterCombatZone(string monsterKey)
    {
        // Only consecutive repeats are filtered: the keys A, A, B, A run the alert logic for A, B
        // and A.
        if (currentMonsterKey.Equals(monsterKey))
            return;

        currentMonsterKey = monsterKey;

        ExecuteEnterCombatZone(monsterKey);
    }

    private void ExecuteEnterCombatZone(string monsterKey)
    {
        StartCoroutine(coEnterCombatZone(monsterKey));
    }

    IEnumerator coEnterCombatZone(string monsterKey)
    {
        // The one-second delay lets the wave enter the combat zone before the alert appears.
        yield return new WaitForSeconds(1.0f);

        OnNewWave(monsterKey);
    }

    public void ShowMonsterDescriptionPopup(NewMonsterData data)
    {
        NewMonsterDescriptionInfo info = new NewMonsterDescriptionInfo();
        info.prefab = newMonsterStatsPopUpPrefab;
        info.data = data;

        Messenger<NewMonsterDescriptionInfo, bool>.Broadcast("EventNewMonsterAlertClicked", info, multiplayerEnabled, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnNewWave(string monsterKey)
    {
        // Monsters already in the save list are skipped, unless forcedSpawn is set, which shows
        // their alert again.
        if (userSaveData.SpawnedMonsterList.Contains(monsterKey) && forcedSpawn == false)
            return;

        // Only one alert exists at a time, so an open alert is closed and announced as clicked
        // before the new one replaces it.
        if (alert != null)
        {
            Messenger.Broadcast("EventNewMonsterUIClicked", MessengerMode.DONT_REQUIRE_LISTENER);
            Destroy(alert);
        }

        Monster monster = config.GetMonsterWithKey(monsterKey);
        // The icon record is found through the monster's own icon key, and its description and
        // alert icon keys are copied into the shared data.
        MonsterIcons monsterIcon = config.GetMonsterIconsWithKey(monster.MonsterIconKey);

        NewMonsterData data = new NewMonsterData();
        data.key = monsterKey;
        data.name = monster.Name;
        data.monsterIconKey = monsterIcon.DescriptionIconKey;
        data.alertIcon = monsterIcon.AlertIconKey;
        data.rating = monster.Ratings;
        data.type = monster.MonsterType;
        data.weakAgainst = monster.WeakAgainst;
        data.weakAgainstDescription = monster.WeakAgainstDescription;
        
        alert = Instantiate(newMonsterAlertPrefab) as GameObject;
        NewMonsterAlert newMonsterAlert = alert.GetComponent<NewMonsterAlert>();
        newMonsterAlert.OnClickIcon += AlertIconClicked;
        newMonsterAlert.MonsterData = data;

        // This guard keeps the list free of duplicates when forcedSpawn shows an already-seen
        // monster. The save is still written on every alert.
        if (userSaveData.SpawnedMonsterList.Contains(monsterKey) == false)
        {
            userSaveData.SpawnedMonsterList.Add(monsterKey);
        }
        userSaveData.Save();
    }

    private void AlertIconClicked(NewMonsterData data)
    {
        ShowMonsterDescriptionPopup(data);
    }
}
