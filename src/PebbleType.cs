/// <summary>
/// Represents the type of map pebbles.
/// </summary>
public enum PebbleType {
    /// <summary>
    /// Represents small map pebbles.
    /// </summary>
    Small = 0,

    /// <summary>
    /// Represents Medium map pebbles.
    /// </summary>
    Medium = 1,

    /// <summary>
    /// Represents large map pebbles.
    /// </summary>
    Large = 2
}
