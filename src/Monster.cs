using System;
using System.Collections.Generic;

// A kind of monster: its stats, icons and what it is weak against.
[Serializable]
public class Monster
{
	public string Key;
	public string Name;
	public MonsterType MonsterType;
	public int Hp;
	public AttackDamage AttackDamage;
	public int Defense;
	public float MoveSpeed;
	public float BaseAttackTime;
	public float AttackRadius;
	public int Appetite;
	public float WaterResistance;
	public string MonsterIconKey;
	public string WeakAgainst;
	public string WeakAgainstDescription;
	public MonsterRating Ratings;

	public Monster()
	{
	}

	// Ratings is not a column: the loader takes it from the MonsterRatings table.
	public Monster(Dictionary<string, string> row)
	{
		Key = row.Text("Key");
		Name = row.Text("Name");
		MonsterType = row.EnumValue<MonsterType>("MonsterType");
		Hp = row.Int("Hp");
		AttackDamage = new AttackDamage(row);
		Defense = row.Int("Defense");
		MoveSpeed = row.Float("MoveSpeed");
		BaseAttackTime = row.Float("BaseAttackTime");
		AttackRadius = row.Float("AttackRadius");
		Appetite = row.Int("Appetite");
		WaterResistance = row.Float("WaterResistance");
		MonsterIconKey = row.Text("MonsterIconKey");
		WeakAgainst = row.Text("WeakAgainst");
		WeakAgainstDescription = row.Text("WeakAgainstDescription");
	}
}
