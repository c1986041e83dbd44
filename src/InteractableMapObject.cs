using System;
using System.Collections.Generic;

// A kind of map object (water, lava, tree...) and the tags of the units it acts on.
[Serializable]
public class InteractableMapObject
{
	public InteractableMapObjectType MapObjectType;
	public List<string> affectedTags = new List<string>();

	public InteractableMapObject()
	{
	}

	public InteractableMapObject(Dictionary<string, string> row)
	{
		MapObjectType = row.EnumValue<InteractableMapObjectType>("MapObjectType");
		affectedTags = new List<string>(row.Items("affectedTags"));
	}

	// The tag list is copied too, so changing the copy leaves this one as it is.
	public InteractableMapObject Copy()
	{
		InteractableMapObject copy = (InteractableMapObject)MemberwiseClone();
		copy.affectedTags = new List<string>(affectedTags);
		return copy;
	}
}
