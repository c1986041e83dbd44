using System;
using System.Collections.Generic;

// A patch of flowers on a map, by the name of its sprite, and how many flowers it drops.
[Serializable]
public class FlowerPatch
{
	public string FlowerPatchId;
	public int DropAmount;

	public FlowerPatch()
	{
	}

	public FlowerPatch(Dictionary<string, string> row)
	{
		FlowerPatchId = row.Text("FlowerPatchId");
		DropAmount = row.Int("DropAmount");
	}
}
