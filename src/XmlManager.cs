using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

// Reads and writes objects as XML with XmlSerializer. Saving may run on a worker thread; a file is
// written whole to a temporary file first and then moved over the old one.
public static class XmlManager
{
	private static readonly object gate = new object();

	public static object LoadInstanceAsXml(string xml, Type type)
	{
		XmlSerializer serializer = new XmlSerializer(type);
		using (StringReader reader = new StringReader(xml))
		{
			return serializer.Deserialize(reader);
		}
	}

	public static object DeserializeObject(Type type, string xml)
	{
		return LoadInstanceAsXml(xml, type);
	}

	public static void SaveInstanceAsXml(string fileName, string directory, Type type, object instance)
	{
		XmlSerializer serializer = new XmlSerializer(type);
		string path = Path.Combine(directory, fileName);
		lock (gate)
		{
			Directory.CreateDirectory(directory);
			string temporary = path + ".tmp";
			using (StreamWriter writer = new StreamWriter(temporary, false, new UTF8Encoding(false)))
			{
				serializer.Serialize(writer, instance);
			}
			File.Move(temporary, path, true);
		}
	}
}
