using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores all upgrade levels for gods' abilities that the user has.
/// </summary>
public class GAUpgradeLevel 
{
    /// <summary>
    /// Matches an ability by key; currentLevel is that ability's upgrade level.
    /// </summary>
    public string abilityKey;                               //key for an ability
    public int currentLevel;                                //level of the ability

	public GAUpgradeLevel() {}
}

/// <summary>
/// Stats information keeping record.
/// </summary>
public class StageInfo
{
    public int StageId;                                                //number of the level
    public Rank Rank;
    public RankStar Star;
    public StageState State;
	
	/// <summary>
	/// A public parameterless constructor keeps these types constructible by serializers.
	/// </summary>
	public StageInfo() {}
	
    /// <summary>
    /// Rank is not set by this constructor and keeps its default.
    /// </summary>
    public StageInfo(int stageId, RankStar star, StageState state)
    {
        StageId = stageId;
        Star = star;
        State = state;
    }
}

public class CollectedFlowerPatchStatus
{
	public int stageId;
	public List<int> flowerPatchList;

	public CollectedFlowerPatchStatus() {}

	public CollectedFlowerPatchStatus(int stageId, List<int> flowerPatchList)
	{
		this.stageId = stageId;
		this.flowerPatchList = flowerPatchList;
	}
}

public class HeroStatus
{
	public string heroKey;
	public bool unlocked;

	public HeroStatus() {}

	public HeroStatus (string heroKey, bool unlocked)
	{
		this.heroKey = heroKey;
		this.unlocked = unlocked;
	}
}
