using System;

// The range of the push a dropped loot gets, e.g. 100 to 250.
[Serializable]
public class ForceRange
{
	public float Min;
	public float Max;

	public ForceRange()
	{
	}

	public ForceRange(float min, float max)
	{
		Min = min;
		Max = max;
	}
}
