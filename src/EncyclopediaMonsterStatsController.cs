/*
 * Fills the monster stat labels: health, speed and attack come straight from the monster's rating
 * strings, while defense is banded from its number. A null monster is ignored and each label field
 * is optional.
 */
using UnityEngine;

public class EncyclopediaMonsterStatsController : MonoBehaviour {
	
	public GameObject health;
	public GameObject speed;
	public GameObject defense;
	public GameObject attack;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetStatsForMonster(Monster monster)
	{
		if (monster == null)
			return;

		if (health != null) {			
			EncyclopediaStatsController controller = health.GetComponent<EncyclopediaStatsController>();	
			string displayValue = monster.Ratings.HealthRating;
			controller.SetLabelText(displayValue);
		}

		if (speed != null) {			
			EncyclopediaStatsController controller = speed.GetComponent<EncyclopediaStatsController>();
			string displayValue = monster.Ratings.SpeedRating;
			controller.SetLabelText(displayValue);
		}

		if (defense != null) {
			
			EncyclopediaStatsController controller = defense.GetComponent<EncyclopediaStatsController>();	
			// Defense of 40 or more shows "High", at least 20 but under 40 "Medium", anything
			// lower "Low"; 25, for example, fails the first test and shows "Medium".
			string displayValue = monster.Defense >= 40 ? "High" : (monster.Defense >= 20 ? "Medium" : "Low");
			controller.SetLabelText(displayValue);
		}

		if (attack != null) {			
			EncyclopediaStatsController controller = attack.GetComponent<EncyclopediaStatsController>();
			string displayValue = monster.Ratings.AttackRating;
			controller.SetLabelText(displayValue);
		}
	}
}
