using System.Xml.Serialization;

/// <summary>
/// Represents the different types of maps.
/// </summary>
public enum MapType {
    /// <summary>
    /// Only Flower paths are available on maps of grass type.
    /// </summary>
    [XmlEnum("grass")]
    Grass = 0,

    /// <summary>
    /// Only Lava paths are available on maps of desert type.
    /// </summary>
    [XmlEnum("desert")]
    Desert = 1,

    /// <summary>
    /// Only Ice paths exist on maps of snow type.
    /// </summary>
    [XmlEnum("snow")]
    Snow = 2,

    /// <summary>
    /// Represents a volcano type map. 
    /// </summary>
    [XmlEnum("volcano")]
    Volcano = 3
}
