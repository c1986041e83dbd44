using UnityEngine;

/// <summary>
/// The monsters page of the encyclopedia: the monster chosen on the icons, or shown first, is
/// pushed to the portrait, stats and tip panels; panels not wired in the page are skipped.
/// </summary>
public class EncyclopediaMonstersTabController : MonoBehaviour
{
	public EncyclopediaMonsterIconsController monsterIcons;
	public EncyclopediaMonsterSelectionController monsterSelection;
	public EncyclopediaMonsterStatsController monsterStats;
	public EncyclopediaMonsterTipController monsterTip;

	void Awake()
	{
		// Set before the icons' own Awake, which shows the first monster through SetFirstMonster.
		monsterIcons.OnIconClick = OnIconClick;
		monsterIcons.SetFirstMonster = OnIconClick;
	}

	private void OnIconClick(Monster monster, MonsterIcons icons)
	{
		if (monsterSelection != null)
		{
			monsterSelection.SetMonsterPortrait(monster, icons);
		}
		if (monsterStats != null)
		{
			monsterStats.SetStatsForMonster(monster);
		}
		if (monsterTip != null)
		{
			monsterTip.SetTip(monster);
		}
	}
}
