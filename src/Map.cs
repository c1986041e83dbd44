using System;
using System.Collections.Generic;

// A battle map: its layout's name, terrain type, path width and where the hero starts.
[Serializable]
public class Map
{
	public string Id;
	public string Name;
	public MapType MapType;
	public float PathWidth;
	public string PreviewName;
	// In hundreds of world units: (2.5, 1) is the point (250, 100).
	public Vector2Serializable HeroDefaultPosition;

	public Map()
	{
	}

	public Map(Dictionary<string, string> row)
	{
		Id = row.Text("Id");
		Name = row.Text("Name");
		MapType = row.EnumValue<MapType>("MapType");
		PathWidth = row.Float("PathWidth");
		PreviewName = row.Text("PreviewName");
		float[] position = row.Floats("HeroDefaultPosition");
		HeroDefaultPosition = new Vector2Serializable { X = position[0], Y = position[1] };
	}
}
