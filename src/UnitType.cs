using System.Xml.Serialization;

// The kinds of warrior, by their warrior keys.
public enum UnitType
{
	[XmlEnum("artilleryWarrior")]
	Artillery,
	[XmlEnum("fireWarrior")]
	Fire,
	[XmlEnum("gruntWarrior")]
	Grunt,
	[XmlEnum("modernWarrior")]
	Modern,
	[XmlEnum("mudthrowerWarrior")]
	Mudthrower,
	[XmlEnum("slingerWarrior")]
	Slinger,
	[XmlEnum("spearWarrior")]
	Spear,
	[XmlEnum("tankWarrior")]
	Tank
}
