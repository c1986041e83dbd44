/*
 * Names three combat kinds for XML; numbering starts at 1, leaving zero unnamed.
 */
using System.Xml.Serialization;

public enum CombatType {
    [XmlEnum("Melee")]
    Melee = 1,
    [XmlEnum("Ranged")]
    Ranged = 2,
    [XmlEnum("None")]
    None = 3
}
