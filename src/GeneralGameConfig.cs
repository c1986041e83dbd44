using System.Collections.Generic;
using System.Xml.Serialization;

// The config's named settings, each written in XML as <Setting Key="..." Value="..." />.
public class GeneralGameConfig
{
	public class Setting
	{
		[XmlAttribute]
		public string Key;
		[XmlAttribute]
		public string Value;
	}

	[XmlElement("Setting")]
	public List<Setting> Settings = new List<Setting>();

	// Null for a missing key; setting a key that exists replaces its value.
	public string this[string key]
	{
		get
		{
			Setting setting = Settings.Find(s => s.Key == key);
			return setting != null ? setting.Value : null;
		}
		set
		{
			Setting setting = Settings.Find(s => s.Key == key);
			if (setting == null)
			{
				Settings.Add(new Setting { Key = key, Value = value });
			}
			else
			{
				setting.Value = value;
			}
		}
	}
}
