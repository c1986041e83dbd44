/// <summary>
/// Direction enum
/// </summary>
public enum Direction {
    /// <summary>
    /// Values skip 2.
    /// </summary>
    North = 0,
    East = 1,
    West = 3,
    South = 4,
    /// <summary>
    /// HorizontalDirection shares 3 with West and VerticalDirection shares 4 with South, so they
    /// compare equal and ToString may return either name.
    /// </summary>
    HorizontalDirection = 3,
    VerticalDirection = 4
}
