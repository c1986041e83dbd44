using System;
using System.Collections.Generic;

// A video ad the config names, a row of the Iaps table whose Type is "ad".
[Serializable]
public class Ad
{
	public string Id;
	public string Type;

	public Ad()
	{
	}

	public Ad(Dictionary<string, string> row)
	{
		Id = row.Text("Id");
		Type = row.Text("Type");
	}
}
