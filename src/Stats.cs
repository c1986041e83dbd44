using UnityEngine;

/// <summary>
/// Base combat stats of a unit, hero or monster, before effects are applied.
/// </summary>
public class Stats : MonoBehaviour
{
	public float DamageLow = 1f;
	public float DamageHigh = 1f;
	public float MovementSpeed = 50f;
	public float BaseAttackTime = 1f;
	/// <summary>
	/// Percent faster attacks: 50 makes the attack time 1/1.5 of BaseAttackTime.
	/// </summary>
	public float IncreasedAttackSpeed;
	public float Defense;

	/// <summary>
	/// The damage of one hit, drawn between DamageLow and DamageHigh.
	/// </summary>
	public float AttackDamage
	{
		get { return Random.Range(DamageLow, DamageHigh); }
	}

	public float AttackSpeed
	{
		get { return BaseAttackTime; }
	}
}
