/*
 * Holds the numbers of one map object effect, built either empty or from one table row whose
 * columns carry the field names.
 */
using System;
using System.Collections.Generic;

// What a map object does to whoever touches it: damage, slowing, fire spread, pebbles dropped.
[Serializable]
public class MapObjectEffect
{
	public string ObjectEffectId;
	public float DamagePerSecond;
	public float Duration;
	public float Interval;
	public float FireSpread;
	public float SpeedModifier;
	public float SpeedModifierStack;
	public float PebblePercentDropped;

	public MapObjectEffect()
	{
	}

	/// <summary>
	/// Every value is read by its field's name; ObjectEffectId is the only text column, and all the
	/// others are parsed as floats.
	/// </summary>
	public MapObjectEffect(Dictionary<string, string> row)
	{
		ObjectEffectId = row.Text("ObjectEffectId");
		DamagePerSecond = row.Float("DamagePerSecond");
		Duration = row.Float("Duration");
		Interval = row.Float("Interval");
		FireSpread = row.Float("FireSpread");
		SpeedModifier = row.Float("SpeedModifier");
		SpeedModifierStack = row.Float("SpeedModifierStack");
		PebblePercentDropped = row.Float("PebblePercentDropped");
	}
}
