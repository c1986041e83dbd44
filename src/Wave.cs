using System;
using System.Collections.Generic;

// One group of monsters of a stage: sub-waves with the same WaveId come together, each on its path.
[Serializable]
public class Wave
{
	public int Stage;
	public int WaveId;
	public int SubWaveId;
	public string MonsterKey;
	public int PathNumber;
	public int NumberOfLanes;
	public int SpawnAmount;
	public float SpawnInterval;
	public float WaveInterval;
	public float ArrivalTime;
	public bool Enable;

	public Wave()
	{
	}

	public Wave(Dictionary<string, string> row)
	{
		Stage = row.Int("Stage");
		WaveId = row.Int("WaveId");
		SubWaveId = row.Int("SubWaveId");
		MonsterKey = row.Text("MonsterKey");
		PathNumber = row.Int("PathNumber");
		NumberOfLanes = row.Int("NumberOfLanes");
		SpawnAmount = row.Int("SpawnAmount");
		SpawnInterval = row.Float("SpawnInterval");
		WaveInterval = row.Float("WaveInterval");
		ArrivalTime = row.Float("ArrivalTime");
		Enable = row.Bool("Enable");
	}
}
