/*
 * Shows progress on a tk2d clipped sprite by setting its top-right clip y to a fraction, keeping x
 * unchanged.
 */
using UnityEngine;

public class ExperienceBarController : MonoBehaviour {
    private tk2dClippedSprite experienceBar;

	// Use this for initialization
	void Start () {
	
	}

    void Awake () {
        experienceBar = GetComponentInChildren<tk2dClippedSprite>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public void ChangeExperience(float experience) {
        // Only the upper bound is capped, so 1.5 becomes 1.
        experience = experience > 1 ? 1 : experience;
        experienceBar.clipTopRight = new Vector2 (experienceBar._clipTopRight.x, experience);
    }

    private void ExperienceChanged (Level level) {
        float progress = 0f;
        // When the next-level threshold is not above the current level's start, the bar shows full
        // instead of dividing by a zero or negative span.
        if (level.ExperienceToNextLevel > level.ExperienceFromCurrentLevel) {
            progress = (level.CurrentExperience - level.ExperienceFromCurrentLevel) / (level.ExperienceToNextLevel - level.ExperienceFromCurrentLevel);
        } else {
            progress = 1;
        }
        experienceBar.clipTopRight = new Vector2 (experienceBar._clipTopRight.x, progress);
    }
}
