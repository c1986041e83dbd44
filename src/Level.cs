using UnityEngine;

/// <summary>
/// A unit's experience and level. experienceToLevel holds the total experience each level after
/// the first needs (index 0 for level 2). Each gain sends ExperienceChanged, and each level reached
/// LeveledUp, with this component to the object and its children.
/// </summary>
public class Level : MonoBehaviour
{
	public float[] experienceToLevel = new float[0];

	private float currentExperience;
	private int currentLevel = 1;

	public float CurrentExperience
	{
		get { return currentExperience; }
	}

	public int CurrentLevel
	{
		get { return currentLevel; }
	}

	/// <summary>
	/// The total experience the current level started at.
	/// </summary>
	public float ExperienceFromCurrentLevel
	{
		get { return currentLevel >= 2 ? experienceToLevel[currentLevel - 2] : 0f; }
	}

	/// <summary>
	/// The total experience the next level needs; at the last level, the current level's own.
	/// </summary>
	public float ExperienceToNextLevel
	{
		get { return currentLevel - 1 < experienceToLevel.Length ? experienceToLevel[currentLevel - 1] : ExperienceFromCurrentLevel; }
	}

	public void AddExperience(float amount)
	{
		currentExperience += amount;

		while (currentLevel - 1 < experienceToLevel.Length && currentExperience >= experienceToLevel[currentLevel - 1])
		{
			currentLevel++;
			BroadcastMessage("LeveledUp", this, SendMessageOptions.DontRequireReceiver);
		}

		BroadcastMessage("ExperienceChanged", this, SendMessageOptions.DontRequireReceiver);
	}
}
