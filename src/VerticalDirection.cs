/// <summary>
/// Enumeration of the vertical directions
/// </summary>
public enum VerticalDirection {
    /// <summary>
    /// An upward direction
    /// </summary>
    North = 0,


    /// <summary>
    /// A downward direction
    /// </summary>
    South = 1
}
