/*
 * Keys eleven monsters by lower-case XML names, numbered 1 through 11, so default zero names no
 * monster.
 */
using System.Xml.Serialization;

public enum MonsterKey {
    /// <summary>
    /// XML holds capybara; Capybara would not match.
    /// </summary>
    [XmlEnum("capybara")]
    Capybara = 1,

    [XmlEnum("moose")]
    Moose = 2,

    [XmlEnum("squirrel")]
    Squirrel = 3,

    [XmlEnum("dodo")]
    Dodo = 4,

    [XmlEnum("icthyronis")]
    Icthyronis = 5,

    [XmlEnum("jeholornis")]
    Jeholornis = 6,

    [XmlEnum("pterodactyl")]
    Pterodactyl = 7,

    [XmlEnum("mammoth")]
    Mammoth = 8,

    [XmlEnum("shrew")]
    Shrew = 9,

    [XmlEnum("tiger")]
    Tiger = 10,

    [XmlEnum("armadillo")]
    Armadillo = 11
}
