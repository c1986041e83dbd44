/*
 * Holds one loot kind's tuning, built either empty or from one config row, where each column
 * carries the name of the field it fills.
 */
using System;
using System.Collections.Generic;

// How a dropped loot ("pebble", "flower") flies, lasts and is drawn to the hero.
[Serializable]
public class Loot
{
	public string Id;
	public float Duration;
	public float FlickerRate;
	public float MagnetSpeed;
	public float MagnetSpeedFar;
	public float MagnetRadius;
	public float MagnetRadiusFar;
	public ForceRange MonsterForceXRange;
	public ForceRange MonsterForceYRange;
	public int MonsterEndHeightMin;
	public int MonsterEndHeightMax;

	/// <summary>
	/// Leaves every field at its default: zero, null, or an empty force range.
	/// </summary>
	public Loot()
	{
	}

	public Loot(Dictionary<string, string> row)
	{
		Id = row.Text("Id");
		Duration = row.Float("Duration");
		FlickerRate = row.Float("FlickerRate");
		MagnetSpeed = row.Float("MagnetSpeed");
		MagnetSpeedFar = row.Float("MagnetSpeedFar");
		MagnetRadius = row.Float("MagnetRadius");
		MagnetRadiusFar = row.Float("MagnetRadiusFar");
		// Each force range comes from a single column, whose first two numbers become the range's
		// two ends; a column with fewer than two numbers throws IndexOutOfRangeException.
		float[] x = row.Floats("MonsterForceXRange");
		MonsterForceXRange = new ForceRange(x[0], x[1]);
		float[] y = row.Floats("MonsterForceYRange");
		MonsterForceYRange = new ForceRange(y[0], y[1]);
		MonsterEndHeightMin = row.Int("MonsterEndHeightMin");
		MonsterEndHeightMax = row.Int("MonsterEndHeightMax");
	}
}
