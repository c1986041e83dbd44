using UnityEngine;

/// <summary>
/// Says whether this monster walks (and fights in melee) or flies (and shoots).
/// </summary>
public class MonsterTypeData : MonoBehaviour
{
	public enum MonsterType
	{
		Ground = 1,
		Flying = 2
	}

	public MonsterType Type = MonsterType.Ground;
}
