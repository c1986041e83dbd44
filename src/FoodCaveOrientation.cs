/// <summary>
/// Enumeration for food cave orientation
/// </summary>
public enum FoodCaveOrientation {
    /// <summary>
    /// Front orientation of the food cave
    /// </summary>
    Front = 0,


    /// <summary>
    /// Back orientation of the food cave
    /// </summary>
    Back = 1,


    /// <summary>
    /// Side orientation of the food cave
    /// </summary>
    Side = 2
}
