using System.Xml.Serialization;

/// <summary>
/// Represents the ranking for the tiles in the LevelSelectGroup in the LevelSelect scene.
/// </summary>
public enum Rank {
    [XmlEnum("A")]
    A = 0,
    [XmlEnum("B")]
    B = 1,
    [XmlEnum("C")]
    C = 2,
    [XmlEnum("D")]
    D = 3,
    /// <summary>
    /// Member E is written and read in XML as "F".
    /// </summary>
    [XmlEnum("F")]
    E = 4
}
