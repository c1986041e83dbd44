using System.Xml.Serialization;

// The stars a cleared stage earned. The XML names are the star counts, which the save adds up.
public enum RankStar
{
	[XmlEnum("-1")]
	Unranked = -1,
	[XmlEnum("0")]
	Zero = 0,
	[XmlEnum("1")]
	One = 1,
	[XmlEnum("2")]
	Two = 2,
	[XmlEnum("3")]
	Three = 3
}
