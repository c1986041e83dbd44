/*
 * Shows one stats tooltip for the monster being touched and removes it when the touch ends, or
 * when that monster reaches its end waypoint or dies. All input arrives through the global
 * Messenger: touch events create or refill a single tooltip instance, and popup events decide
 * whether a new tooltip may appear. The touched monster's instance ID is kept so that repeat
 * touches on it are ignored and arrival or death events for other monsters are skipped. Spawning
 * and destroying are announced with the two event constants.
 */
using UnityEngine;

public class MonsterTooltipSpawner: MonoBehaviour {

    public const string EVENT_MONSTER_TOOLTIP_SPAWNED = "savethecave.event.monstertooltipspawner.spawned";
    public const string EVENT_MONSTER_TOOLTIP_DESTROYED = "savethecave.event.monstertooltipspawner.destroyed";

    public GameObject monsterTooltipPrefab;
    private GameObject monsterTooltip;
    /// <summary>
    /// Instance ID of the monster whose tooltip is current; 0 means none, and DestroyTooltip sets
    /// it back to 0.
    /// </summary>
    private int currentMonsterInstance = 0;

    public MonsterTouchDetectorHandler touchDetectorHandler;
    /// <summary>
    /// Cleared while another popup is open and set again when any popup is removed.
    /// </summary>
    private bool canShowMonsterTooltip = true;

    void OnEnable()
    {
		Messenger<GameObject>.AddListener("EventMonsterHasReachedEndWaypoint", OnMonsterReachFood);
        Messenger<GameObject>.AddListener("EventObjectHasDied", OnMonsterDied);
        Messenger<string>.AddListener("EventUIPopupAdded", OnEventUIPopUpAdded);
        Messenger<string>.AddListener("EventUIPopupRemoved", OnEventUIPopUpRemoved);
        
        // Touch listeners are added only when this feature flag is on, which is why OnDisable
        // checks HasListener before removing them.
        if(Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.EnableFeatures.IsEnabled("showMonsterTooltip"))
        {
            Messenger<GameObject>.AddListener("EventMonsterTouchedDownTrue", OnMonsterTouchDownTrue);
            Messenger.AddListener("EventMonsterTouchedDownFalse", OnMonsterTouchDownFalse);
        }
    }

    void OnDisable()
    {
		Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", OnMonsterReachFood);
        Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnMonsterDied);
        Messenger<string>.RemoveListener("EventUIPopupAdded", OnEventUIPopUpAdded);
        Messenger<string>.RemoveListener("EventUIPopupRemoved", OnEventUIPopUpRemoved);

		if(Messenger<GameObject>.HasListener("EventMonsterTouchedDownTrue", OnMonsterTouchDownTrue))
		{
			Messenger<GameObject>.RemoveListener("EventMonsterTouchedDownTrue", OnMonsterTouchDownTrue);
		}
		
		if(Messenger.HasListener("EventMonsterTouchedDownFalse", OnMonsterTouchDownFalse))
		{
			Messenger.RemoveListener("EventMonsterTouchedDownFalse", OnMonsterTouchDownFalse);
		}
    }

    void OnEventUIPopUpAdded(string uiName)
    {
        // The tooltip's own popup does not block further tooltips; any other popup name does.
        if(!uiName.Equals("MonsterStatsTooltip"))
        {
            canShowMonsterTooltip = false;
        }
    }

    void OnEventUIPopUpRemoved(string uiName)
    {
        // Any removal re-enables tooltips, whichever popup it was and even if others are still
        // open.
        canShowMonsterTooltip = true;
    }

    void OnMonsterTouchDownTrue(GameObject monsterGO)
    {
        MonsterPrefabId monsterId = monsterGO.GetComponent<MonsterPrefabId>();
        Monster monsterRef = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GetMonsterWithKey(monsterId.MonsterKey);

        // The ID is stored before the canShowMonsterTooltip check, so a touch made while blocked
        // still marks that monster as current and a later touch on it returns here.
        if(currentMonsterInstance == monsterGO.GetInstanceID())
        {
            return;
        }
        else
        {
            currentMonsterInstance = monsterGO.GetInstanceID();
        }

        if(canShowMonsterTooltip)
        {
            // if the a tooltip is not showing currently, instantiate a new instance
            if(monsterTooltip == null)
            {
                // A single instance is reused: touching a different monster refills the existing
                // tooltip instead of creating a second one.
                monsterTooltip = Instantiate(monsterTooltipPrefab) as GameObject;
            }
            
            MonsterStatsTooltipController msTooltipController = monsterTooltip.GetComponent<MonsterStatsTooltipController>();
            msTooltipController.SetMonster(monsterRef);

            Messenger.Broadcast(EVENT_MONSTER_TOOLTIP_SPAWNED, MessengerMode.DONT_REQUIRE_LISTENER);
        }

    }

    void OnMonsterTouchDownFalse()
    {
        DestroyTooltip();
    }

    void OnMonsterReachFood(GameObject monsterGO)
    {
        // Only the monster whose tooltip is shown can remove it this way.
        if(currentMonsterInstance != monsterGO.GetInstanceID())
        {
            return;
        }

        DestroyTooltip();
    }

    void OnMonsterDied(GameObject monsterGO)
    {
        if(currentMonsterInstance != monsterGO.GetInstanceID())
        {
            return;
        }

        DestroyTooltip();
    }

    void DestroyTooltip()
    {
        // if the tooltip is being shown currently, destroy the existing tooltip
        if(monsterTooltip != null)
        {
            Destroy(monsterTooltip);
            monsterTooltip = null;
            // Resetting the ID lets the next touch on the same monster create a tooltip again.
            currentMonsterInstance = 0;

            Messenger.Broadcast(EVENT_MONSTER_TOOLTIP_DESTROYED, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
}
