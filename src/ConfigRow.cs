using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Reads the cells of one server table row (see CavemanConfigXML.LoadFromServerData) by column name,
// numbers with the invariant culture. A missing or malformed cell throws, naming its column.
public static class ConfigRow
{
	public static string Text(this Dictionary<string, string> row, string key)
	{
		string text;
		if (!row.TryGetValue(key, out text))
		{
			throw new KeyNotFoundException(key + ": no such column");
		}
		return text;
	}

	public static int Int(this Dictionary<string, string> row, string key)
	{
		return Parse(row, key, text => int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
	}

	public static float Float(this Dictionary<string, string> row, string key)
	{
		return Parse(row, key, text => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
	}

	public static bool Bool(this Dictionary<string, string> row, string key)
	{
		return IsTrue(row.Text(key));
	}

	public static T EnumValue<T>(this Dictionary<string, string> row, string key) where T : struct
	{
		return Parse(row, key, EnumHelper.GetEnumValueFromXmlAttrName<T>);
	}

	// "a, b,c" gives a, b and c; an empty cell gives none.
	public static string[] Items(this Dictionary<string, string> row, string key)
	{
		return row.Text(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim()).ToArray();
	}

	// "1.5,2" gives 1.5 and 2, for ranges and positions.
	public static float[] Floats(this Dictionary<string, string> row, string key)
	{
		return Parse(row, key, text => text.Split(',').Select(item => float.Parse(item, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray());
	}

	// "1" and "true" in any case are true.
	public static bool IsTrue(string text)
	{
		return text != null && (text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
	}

	private static T Parse<T>(Dictionary<string, string> row, string key, Func<string, T> parse)
	{
		string text = row.Text(key);
		try
		{
			return parse(text);
		}
		catch (Exception e)
		{
			throw new FormatException(key + ": cannot read \"" + text + "\"", e);
		}
	}
}
