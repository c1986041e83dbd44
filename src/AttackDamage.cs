using System;
using System.Collections.Generic;

// A damage range; each hit deals a random amount between Min and Max.
[Serializable]
public class AttackDamage
{
	public float Min;
	public float Max;

	public AttackDamage()
	{
	}

	// Read from the row of the unit it belongs to.
	public AttackDamage(Dictionary<string, string> row)
	{
		Min = row.Float("MinAttackDamage");
		Max = row.Float("MaxAttackDamage");
	}
}
