/*
 * Carries one hero's tuning in public serializable fields. They are filled either field by field
 * after the empty constructor, or in one pass from a table row keyed by column name.
 */
using System;
using System.Collections.Generic;

// A hero the player can lead: stats, healing, cave upgrading and how he shows in the hero selection.
[Serializable]
public class MainCaveman
{
	public string HeroKey;
	public string HeroName;
	public string IconName;
	public string SpecialAbility;
	public string TradeOff;
	public int Health;
	public float MoveSpeed;
	public AttackDamage AttackDamage;
	public float AttackRadius;
	public float BaseAttackTime;
	public float AirDamageMultiplier;
	public float IdleTimeToHeal;
	public float HealRate;
	public float HealPercentage;
	public float RepairRate;
	public float UpgradeAmount;
	public float UpgradeRate;
	public float BlinkTime;
	public float BlinkInterval;
	public float DropCooldown;
	public float DeathTime;
	public float WaterResistance;

	/// <summary>
	/// Leaves every field at its default (null strings, zero numbers, null AttackDamage) for code
	/// that fills them afterwards.
	/// </summary>
	public MainCaveman()
	{
	}

	/// <summary>
	/// Each field reads the column named exactly like it, so renaming a field means renaming its
	/// column. AttackDamage is built from the whole row, so its columns must sit in the hero's own
	/// row.
	/// </summary>
	public MainCaveman(Dictionary<string, string> row)
	{
		HeroKey = row.Text("HeroKey");
		HeroName = row.Text("HeroName");
		IconName = row.Text("IconName");
		SpecialAbility = row.Text("SpecialAbility");
		TradeOff = row.Text("TradeOff");
		Health = row.Int("Health");
		MoveSpeed = row.Float("MoveSpeed");
		AttackDamage = new AttackDamage(row);
		AttackRadius = row.Float("AttackRadius");
		BaseAttackTime = row.Float("BaseAttackTime");
		AirDamageMultiplier = row.Float("AirDamageMultiplier");
		IdleTimeToHeal = row.Float("IdleTimeToHeal");
		HealRate = row.Float("HealRate");
		HealPercentage = row.Float("HealPercentage");
		RepairRate = row.Float("RepairRate");
		UpgradeAmount = row.Float("UpgradeAmount");
		UpgradeRate = row.Float("UpgradeRate");
		BlinkTime = row.Float("BlinkTime");
		BlinkInterval = row.Float("BlinkInterval");
		DropCooldown = row.Float("DropCooldown");
		DeathTime = row.Float("DeathTime");
		WaterResistance = row.Float("WaterResistance");
	}
}
