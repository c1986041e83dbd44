/*
 * Fills a tooltip's icon and four stat labels from a Monster, looking the sprite up by the
 * monster's key in the unit asset table.
 */
using UnityEngine;

public class MonsterStatsTooltipController : MonoBehaviour 
{
	public tk2dSprite icon;
	public tk2dTextMesh healthLabel;
	public tk2dTextMesh attackLabel;
	public tk2dTextMesh speedLabel;
	public tk2dTextMesh armorLabel;
	
	public UnitsAssetData unitsAssetData;
	
	void Start () 
	{
	}
	
	public void SetMonster(Monster monster)
	{
        icon.SetSprite(unitsAssetData.GetMonsterAssetData((monster).Key).monsterSprite);
		healthLabel.text = monster.Hp.ToString();
		// Attack is shown as a range, e.g. Min 3 and Max 7 give "3-7".
		attackLabel.text = monster.AttackDamage.Min + "-" + monster.AttackDamage.Max;
		speedLabel.text = monster.Ratings.SpeedRating;
		armorLabel.text = monster.Defense.ToString();
	}
}
