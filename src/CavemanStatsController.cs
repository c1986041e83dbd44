/*
 * Shows a caveman's stats per upgrade level: SetCavemanData stores the warrior and cave and sizes
 * the level tabs to the warrior's upgrade count, and each tab change fills the HP, attack, speed
 * and range labels for that zero-based level. SetCavemanData must come first, as OnTabChanged
 * reads the stored warrior.
 */
using UnityEngine;

public class CavemanStatsController : MonoBehaviour {

	public GameObject HPStatGO;
	public GameObject AtkStatGO;
	public GameObject SpdStatGO;
	public GameObject RangeStatGO;
	public GameObject UpgradeTabGO;

	private EncyclopediaCavemanUpgradeTabsController upgradeTabsController;
	private Warrior warrior;
	private Cave cave;

	// Use this for initialization
	void Awake () {
		upgradeTabsController = UpgradeTabGO.GetComponent<EncyclopediaCavemanUpgradeTabsController>();
		upgradeTabsController.OnTabChange += OnTabChanged;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetCavemanData(Warrior warrior, Cave cave)
	{
		this.warrior = warrior;
		this.cave = cave;
		SetNumberOfLevels();
	}

	/// <summary>
	/// HP of 0 shows "N/A". Attack damage is truncated, so 12.7 to 20.2 shows "12-20". A ranged
	/// warrior takes its range from the cave upgrade at the same index, so the cave needs at least
	/// as many upgrades as the warrior.
	/// </summary>
	private void SetStats(WarriorUpgrade warriorUpgrade, int level)
	{
		HPStatGO.GetComponent<EncyclopediaStatsController>().SetLabelText(warriorUpgrade.Hp == 0 ? "N/A" : warriorUpgrade.Hp.ToString());

		int min = (int)warriorUpgrade.AttackDamage.Min;
		int max = (int)warriorUpgrade.AttackDamage.Max;

		AtkStatGO.GetComponent<EncyclopediaStatsController>().SetLabelText(min.ToString() + "-" + max.ToString());
		SpdStatGO.GetComponent<EncyclopediaStatsController>().SetLabelText(warriorUpgrade.MoveSpeed.ToString());
		string range = warrior.CombatType == CombatType.Melee ? "Melee" : (warrior.CombatType == CombatType.Ranged ? cave.CaveUpgrades[level].AttackRadius.ToString() : "N/A");
		RangeStatGO.GetComponent<EncyclopediaStatsController>().SetLabelText(range);
	}

	private void SetNumberOfLevels()
	{
		upgradeTabsController.SetNumberOfTabs(warrior.WarriorUpgrades.Length);
	}

	private void OnTabChanged(int level)
	{
		WarriorUpgrade warriorUpgrade = warrior.WarriorUpgrades[level];

		SetStats(warriorUpgrade, level);
	}
}
