/*
 * One config row of burn settings. BurnableCavemanCustomization gets one from gameConfig for
 * cavemen and copies every field except Key onto the Burnable it adds.
 */
using System;
using System.Collections.Generic;

// How a kind of object ("tree", "hero", "monsterGround"...) catches fire, burns and comes back.
[Serializable]
public class BurnableObject
{
	public string Key;
	public float FireResistance;
	public float FireSpread;
	public float BurnTime;
	public float BurnTimeAllowance;
	public bool CanBeRestored;
	public float RestoreTime;
	public float RestoreTimeAllowance;

	public BurnableObject()
	{
	}

	/// <summary>
	/// Fills each field from the row's column of the same name, through the Text, Float and Bool
	/// row readers.
	/// </summary>
	public BurnableObject(Dictionary<string, string> row)
	{
		Key = row.Text("Key");
		FireResistance = row.Float("FireResistance");
		FireSpread = row.Float("FireSpread");
		BurnTime = row.Float("BurnTime");
		BurnTimeAllowance = row.Float("BurnTimeAllowance");
		CanBeRestored = row.Bool("CanBeRestored");
		RestoreTime = row.Float("RestoreTime");
		RestoreTimeAllowance = row.Float("RestoreTimeAllowance");
	}
}
