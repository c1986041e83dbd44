using System;
using System.Collections.Generic;

// A volcano's timing (in seconds), the damage of its rocks and how long its lava stays.
[Serializable]
public class Volcano
{
	public string Id;
	public float VolcanoStartDelay;
	public float EruptionInterval;
	public float SmokeScheduleBeforeExplosion;
	public float ShakeScheduleBeforeExplosion;
	// Times the rock slide god ability's damage at the player's upgrade level.
	public float DamageMultiplier;
	public float LavaPiecesDuration;

	public Volcano()
	{
	}

	public Volcano(Dictionary<string, string> row)
	{
		Id = row.Text("Id");
		VolcanoStartDelay = row.Float("VolcanoStartDelay");
		EruptionInterval = row.Float("EruptionInterval");
		SmokeScheduleBeforeExplosion = row.Float("SmokeScheduleBeforeExplosion");
		ShakeScheduleBeforeExplosion = row.Float("ShakeScheduleBeforeExplosion");
		DamageMultiplier = row.Float("DamageMultiplier");
		LavaPiecesDuration = row.Float("LavaPiecesDuration");
	}
}
