using System;
using System.Collections.Generic;

// A kind of food on the altar and its sprites before and after it is eaten.
[Serializable]
public class FoodInfo
{
	public string Key;
	public string DefaultSprite;
	public string EatenSprite;

	public FoodInfo()
	{
	}

	public FoodInfo(Dictionary<string, string> row)
	{
		Key = row.Text("Key");
		DefaultSprite = row.Text("DefaultSprite");
		EatenSprite = row.Text("EatenSprite");
	}
}
