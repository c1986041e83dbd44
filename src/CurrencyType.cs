using System.Xml.Serialization;

/// <summary>
/// Represents the type of currency.
/// </summary>
public enum CurrencyType {
    /// <summary>
    /// Represents Pebbles.
    /// </summary>
    [XmlEnum("1")]
    Pebbles = 1,
    /// <summary>
    /// Represents Flowers.
    /// </summary>
    [XmlEnum("2")]
    Flowers = 2
}
