/*
 * Holds tutorial tuning numbers: built-in defaults, or values parsed from a string-keyed server
 * dictionary.
 */
using System.Collections.Generic;

public class FlowerTutorialConfig
{
	public int FlowerAmount = 200;
	public int FoodEffectAmount = 2;
	public int PebbleEffectAmount = 2;
	public int FireballEffectAmount = 2;
	public int IceEffectAmount = 2;
	public int MeteorEffectAmount = 2;

	/// <summary>
	/// Every key is required and read in field order; a missing key or text that int.Parse rejects
	/// aborts construction with an exception whose message starts with that field's name, followed
	/// by the original exception text.
	/// </summary>
	public FlowerTutorialConfig(Dictionary<string, string> serverDictionary)
	{
		try
		{
			FlowerAmount = int.Parse(serverDictionary["FlowerAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("FlowerAmount: " + ex);
		}

		try
		{
			FoodEffectAmount = int.Parse(serverDictionary["FoodEffectAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("FoodEffectAmount: " + ex);
		}

		try
		{
			PebbleEffectAmount = int.Parse(serverDictionary["PebbleEffectAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("PebbleEffectAmount: " + ex);
		}

		try
		{
			FireballEffectAmount = int.Parse(serverDictionary["FireballEffectAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("FireballEffectAmount: " + ex);
		}

		try
		{
			IceEffectAmount = int.Parse(serverDictionary["IceEffectAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("IceEffectAmount: " + ex);
		}

		try
		{
			MeteorEffectAmount = int.Parse(serverDictionary["MeteorEffectAmount"]);
		}
		catch (System.Exception ex)
		{
			throw new System.Exception("MeteorEffectAmount: " + ex);
		}
	}

	/// <summary>
	/// Keeps the initializer defaults: FlowerAmount 200 and each effect amount 2.
	/// </summary>
	public FlowerTutorialConfig()
	{
	}
}
