/*
 * Ground and Flying, serialized as the numeric strings 1 and 2.
 */
using System.Xml.Serialization;

public enum MonsterType {
    [XmlEnum("1")]
    Ground = 1,

    [XmlEnum("2")]
    Flying = 2
}
