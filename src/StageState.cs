// Where a stage is for the player. The New states are shown with an animation on the level map,
// which then turns them into the settled states.
public enum StageState
{
	NewUnlocked,
	Unlocked,
	NewCleared,
	Cleared
}
