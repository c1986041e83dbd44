using UnityEngine;

/// <summary>
/// The tags that mark monsters; ground and flying monsters carry different ones.
/// </summary>
public static class MonsterTags
{
	public const string monsterGround = "monsterGround";
	public const string monsterFlying = "monsterFlying";

	public static bool IsAMonster(GameObject go)
	{
		return go != null && (go.CompareTag(monsterGround) || go.CompareTag(monsterFlying));
	}
}
