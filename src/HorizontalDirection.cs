/// <summary>
/// Enumeration of the horizontal directions
/// </summary>
public enum HorizontalDirection {
    /// <summary>
    /// A North-Eastern direction
    /// </summary>
    East = 0,


    /// <summary>
    /// A North-Western direction
    /// </summary>
    West = 1
}
