/*
 * Holds one monster's alert and description values as public fields, with no behavior of its own.
 */
using UnityEngine;

public class NewMonsterData {
	
	public string key;
	public string name;
    public string alertIcon;
    public string monsterIconKey;
    public MonsterType type;
    public MonsterRating rating;
    public string weakAgainst;
    public string weakAgainstDescription;
}
