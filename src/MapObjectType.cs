using System.Xml.Serialization;

/// <summary>
/// All the possible types of a MapObject
/// </summary>
public enum MapObjectType {
    /// <summary>
    /// Corresponds to BackgroundObject
    /// </summary>
    [XmlEnum("1")]
    Background = 1,
    /// <summary>
    /// Corresponds to PathObject
    /// </summary>
    [XmlEnum("2")]
    PathObject = 2,
    /// <summary>
    /// Corresponds to InteractableObject
    /// </summary>
    [XmlEnum("3")]
    StaticObject = 3,
    /// <summary>
    /// Corresponds to MoveableObject
    /// </summary>
    [XmlEnum("4")]
    DynamicObject = 4,
    /// <summary>
    /// Corresponds to BuildSlotObject
    /// </summary>
    [XmlEnum("5")]
    BuildSlotObject = 5,
    /// <summary>
    /// Corresponds to FoodAltarObject
    /// </summary>
    [XmlEnum("6")]
    FoodAltarObject = 6,
    /// <summary>
    /// Corresponds to ShadowObject
    /// </summary>
    [XmlEnum("7")]
    Shadow = 7,
    /// <summary>
    /// Corresponds to PathTextureObject
    /// </summary>
    [XmlEnum("8")]
    PathTexture = 8,
    /// <summary>
    /// Corresponds to WaterPoolObject
    /// </summary>
    [XmlEnum("9")]
    WaterPool = 9,
    /// <summary>
    /// Corresponds to WaterPathObject
    /// </summary>
    [XmlEnum("10")]
    WaterPath = 10,
    /// <summary>
    /// Corresponds to ObjectShadowObject
    /// </summary>
    [XmlEnum("11")]
    ObjectShadow = 11,

    /// <summary>
    /// Corresponds to TransitionalTileObject
    /// </summary>
    [XmlEnum("12")]
    TransitionalBackground = 12,
    
    /// <summary>
    /// Corresponds to FoodCaveObject.
    /// </summary>
    [XmlEnum("13")]
    FoodCaveObject = 13,

    /// <summary>
    /// XML stores these members as their numbers in text, "1" to "14"; the number in XmlEnum must
    /// match the value so text and cast agree.
    /// </summary>
    [XmlEnum("14")]
    ScorchedEarth = 14
}
