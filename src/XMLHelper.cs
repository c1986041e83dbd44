/*
 * Reads an XML node's text as int, float or string, giving 0, 0 or null when the node is missing.
 */
using System.Globalization;
using System.Xml;

static class XMLHelper {
	
	public static int IntValue(XmlNode node) {
		if (node != null) {
			int value = 0;
			// A failed parse leaves value at 0.
			int.TryParse(node.InnerText, out value);
			return value;
		}
		
		return 0;
	}
	
	public static float FloatValue(XmlNode node) {
		if (node != null) {
			float value = 0.0f;
			// The invariant culture with thousands allowed makes "1,234.5" read as 1234.5 on any
			// device locale.
			float.TryParse (node.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
			return value;
		}
		
		return 0.0f;
	}
	
	public static string StringValue(XmlNode node) {
		if (node != null) {
			return node.InnerText;
		}
		
		return null;
	}
}
