/// <summary>
/// Type of loot.
/// </summary>
public enum LootType
{
    /// <summary>
    /// Flower loot.
    /// </summary>
    Flower = 0,


    /// <summary>
    /// Pebble loot.
    /// </summary>
    Pebble = 1,

    /// <summary>
    /// Currency loot.
    /// </summary>
    Currency = 2
}
