using System;
using System.Collections.Generic;

// A stage of the campaign: its map, starting pebbles and food, waves and the caves it allows.
[Serializable]
public class Stage
{
	public int Id;
	public string StageName;
	public int IsTutorial;
	public int Unlocked;
	public int InitialCoins;
	public int InitialFood;
	public Map Map;
	public Wave[] Waves;
	public CaveStatus[] CavesStatus;

	public Stage()
	{
	}

	// Map, Waves and CavesStatus are not columns: the loader takes them from the Maps, StageWaves
	// and StageCavesStatus tables.
	public Stage(Dictionary<string, string> row)
	{
		Id = row.Int("Id");
		StageName = row.Text("StageName");
		IsTutorial = row.Int("IsTutorial");
		Unlocked = row.Int("Unlocked");
		InitialCoins = row.Int("InitialCoins");
		InitialFood = row.Int("InitialFood");
	}

	// A shallow copy: the map, waves and cave statuses stay shared.
	public Stage Copy()
	{
		return (Stage)MemberwiseClone();
	}
}
