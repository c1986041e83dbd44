using System.Collections.Generic;

/// <summary>
/// The stage map layout read from the level map XML: where each stage's marker stands.
/// </summary>
public class LevelMap
{
	public List<LevelMapStage> Levels = new List<LevelMapStage>();
}
