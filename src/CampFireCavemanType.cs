/// <summary>
/// Enumeration for the 4 caveman types in the Campfire
/// </summary>
public enum CampFireCavemanType {
    /// <summary>
    /// This caveman sits in Campfire slot 0
    /// </summary>
    Red = 0,

    /// <summary>
    /// This caveman sits in Campfire slot 1
    /// </summary>
    Blue = 1,

    /// <summary>
    /// This caveman sits in Campfire slot 2
    /// </summary>
    Yellow = 2,

    /// <summary>
    /// This caveman sits in Campfire slot 3
    /// </summary>
    Green = 3   
}
