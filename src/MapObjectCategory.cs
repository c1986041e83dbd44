/*
 * Categorises map objects for XML with gapless numbers 0 through 29. XmlSerializer writes and
 * reads the XmlEnum text, so editing that text breaks stored XML, while the numbers matter only
 * where code casts to or from integers.
 */
using System.Xml.Serialization;

/// <summary>
/// Represents the category of a MapObject.
/// </summary>
public enum MapObjectCategory {
    [XmlEnum("Background")]
    Background = 0,
    [XmlEnum("Path")]
    Path = 1,
    [XmlEnum("PathTexture")]
    PathTexture = 2,
    [XmlEnum("BuildableSlot")]
    BuildableSlot = 3,
    /// <summary>
    /// Cactus is 4 here but 5 in InteractableMapObjectType, so casting between the two enums
    /// changes meaning.
    /// </summary>
    [XmlEnum("Cactus")]
    Cactus = 4,
    [XmlEnum("Flower")]
    Flower = 5,
    [XmlEnum("Log")]
    Log = 6,
    [XmlEnum("Shadow")]
    Shadow = 7,
    [XmlEnum("Rock")]
    Rock = 8,
    [XmlEnum("Tree")]
    Tree = 9,
    [XmlEnum("Spot")]
    Spot = 10,
    [XmlEnum("WaterPool")]
    WaterPool = 11,
    [XmlEnum("WaterPath")]
    WaterPath = 12,
    [XmlEnum("TransitionalTile")]
    TransitionalTile = 13,
    [XmlEnum("Mountain")]
    Mountain = 14,
    [XmlEnum("LavaPath")]
    LavaPath = 15,
    [XmlEnum("LavaPool")]
    LavaPool = 16,
    [XmlEnum("IcePath")]
    IcePath = 17,
    [XmlEnum("IcePool")]
    IcePool = 18,
    [XmlEnum("Bone")]
    Bone = 19,
    /// <summary>
    /// XML must say Barricade; the text BoneBarricade matches no member.
    /// </summary>
    [XmlEnum("Barricade")]
    BoneBarricade = 20,
    [XmlEnum("Hero")]
    Hero = 21,
    [XmlEnum("MonsterFlying")]
    MonsterFlying = 22,
    [XmlEnum("MonsterGround")]
    MonsterGround = 23,
    [XmlEnum("CavemanMelee")]
    CavemanMelee = 24,
    [XmlEnum("CavemanRanged")]
    CavemanRanged = 25,
    [XmlEnum("Tar")]
    Tar = 26,
    [XmlEnum("ExplodingVolcano")]
    ExplodingVolcano = 27,
    [XmlEnum("ScorchedEarth")]
    ScorchedEarth = 28,
    [XmlEnum("RockDebris")]
    RockDebris = 29
}
