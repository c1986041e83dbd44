using System;
using System.Reflection;
using System.Xml.Serialization;

// Enum values by the names they have in XML ([XmlEnum], else the member name).
public static class EnumHelper
{
	// Throws ArgumentException when no member has that XML name.
	public static T GetEnumValueFromXmlAttrName<T>(string attributeName) where T : struct
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (XmlName(field) == attributeName)
			{
				return (T)field.GetValue(null);
			}
		}
		throw new ArgumentException("No " + typeof(T).Name + " has the XML name \"" + attributeName + "\".");
	}

	public static string ConvertToString(Enum value)
	{
		FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
		return field != null ? XmlName(field) : value.ToString();
	}

	private static string XmlName(FieldInfo field)
	{
		XmlEnumAttribute attribute = field.GetCustomAttribute<XmlEnumAttribute>();
		return attribute != null && attribute.Name != null ? attribute.Name : field.Name;
	}
}
