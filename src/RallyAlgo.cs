/// <summary>
/// How a melee unit finds its enemies: Team_Optimized through its own radar around the rally point,
/// SelfOptimized through the cave's radar. Kept as an int under RallyAlgoCheatController.RallyAlgoModeKey.
/// </summary>
public enum RallyAlgo
{
	Team_Optimized = 0,
	SelfOptimized = 1
}
