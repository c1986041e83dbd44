using System;
using System.Collections.Generic;

// The sprite names that show a monster in the wave indicator, alerts and encyclopedia.
[Serializable]
public class MonsterIcons
{
	public string Key;
	public string WaveIconKey;
	public string AlertIconKey;
	public string DescriptionIconKey;
	public string EncyclopediaIconKey;

	public MonsterIcons()
	{
	}

	public MonsterIcons(Dictionary<string, string> row)
	{
		Key = row.Text("Key");
		WaveIconKey = row.Text("WaveIconKey");
		AlertIconKey = row.Text("AlertIconKey");
		DescriptionIconKey = row.Text("DescriptionIconKey");
		EncyclopediaIconKey = row.Text("EncyclopediaIconKey");
	}
}
