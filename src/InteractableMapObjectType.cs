/*
 * Lists map object types for XML; XmlSerializer matches the XmlEnum text, not the member name or
 * number.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Possible object types in the game
/// </summary>
public enum InteractableMapObjectType {
    /// <summary>
    /// Stored as Tree, not MapTree.
    /// </summary>
    [XmlEnum("Tree")]
    MapTree = 0,
    [XmlEnum("Water")]
    Water = 1,
    [XmlEnum("Lava")]
    Lava = 2,
    [XmlEnum("Ice")]
    Ice = 3,
    [XmlEnum("RockDebris")]
    RockDebris = 4,
    [XmlEnum("Cactus")]
    Cactus = 5,
    [XmlEnum("BoneBarricade")]
    BoneBarricade = 6,
    [XmlEnum("Tar")]
    Tar = 7
}
