/// <summary>
/// Enumeration for the theme of the food cave
/// </summary>
public enum FoodCaveTheme {
    /// <summary>
    /// The food cave has a grass theme
    /// </summary>
    Grass = 0,


    /// <summary>
    /// The food cave has a desert theme
    /// </summary>
    Desert = 1,


    /// <summary>
    /// The food cave has a volcano theme
    /// </summary>
    Volcano = 2,


    /// <summary>
    /// The food cave has a winter theme
    /// </summary>
    Winter = 3
}
