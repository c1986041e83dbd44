/// <summary>
/// Represents a quadrant of the Map.
/// Uses first quadrant as reference.
/// </summary>
public enum Quadrant {
    /// <summary>
    /// The first quadrant.
    /// </summary>
    Q1 = 0,

    /// <summary>
    /// The second quadrant.
    /// </summary>
    Q2 = 1,

    /// <summary>
    /// The third quadrant.
    /// </summary>
    Q3 = 2,

    /// <summary>
    /// The fourth quadrant.
    /// </summary>
    Q4 = 3
}
