using System.Xml.Serialization;

/// <summary>
/// Represents the different types of Caves.
/// </summary>
public enum CaveType {
    /// <summary>
    /// Represents ArtilleryCaveController
    /// </summary>
    [XmlEnum("artilleryCave")]
    Artillery = 0,

    /// <summary>
    /// Represents FireCaveController
    /// </summary>
    [XmlEnum("fireCave")]
    Fire = 1,

    /// <summary>
    /// Represents GruntCaveController
    /// </summary>
    [XmlEnum("gruntCave")]
    Grunt = 2,

    /// <summary>
    /// Represents ModernCaveController
    /// </summary>
    [XmlEnum("modernCave")]
    Modern = 3,

    /// <summary>
    /// Represents MudthrowerCaveController
    /// </summary>
    [XmlEnum("mudthrowerCave")]
    Mudthrower = 4,

    /// <summary>
    /// Represents SlingerCaveController
    /// </summary>
    [XmlEnum("slingerCave")]
    Slinger = 5,

    /// <summary>
    /// Represents SpearCaveController
    /// </summary>
    [XmlEnum("spearCave")]
    Spear = 6,

    /// <summary>
    /// Represents TankCaveController
    /// </summary>
    [XmlEnum("tankCave")]
    Tank = 7
}
