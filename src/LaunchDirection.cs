/// <summary>
/// Represents the different launch directions
/// </summary>
public enum LaunchDirection {
    /// <summary>
    /// Represents the left launch direction
    /// </summary>
    Left = 1,
    /// <summary>
    /// Represents the right launch direction
    /// </summary>
    Right = 2
}
