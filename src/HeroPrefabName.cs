using System;

/// <summary>
/// One entry of the spawner's hero list: the hero key of the config (MainCaveman.HeroKey) and the
/// name of the prefab loaded for it.
/// </summary>
[Serializable]
public class HeroPrefabName
{
	public string key;
	public string prefabName;

	public HeroPrefabName()
	{
	}

	public HeroPrefabName(string key, string prefabName)
	{
		this.key = key;
		this.prefabName = prefabName;
	}
}
