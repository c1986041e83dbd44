/*
 * Holds the numbers for one upgrade level of a cave, parsed from a server row keyed by column
 * name. Each field is read in its own try block, so a missing key or unparsable value throws an
 * Exception naming that column, and no later column is read.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;
using System.Globalization;

public class CaveLevel
{
    public string CaveKey;

    /// <summary>
    /// Filled from the UpgradeId column, and Cave.GetLevel matches on this value.
    /// </summary>
    public int Id;

    public int CostAmount;

    public CurrencyType CostType;

    /// <summary>
    /// Filled from the CaveRadius column, not from a column with the field's own name.
    /// </summary>
    public float AttackRadius;

    public int SellAmount;

    public CurrencyType SellType;

    public int ExperienceToNextLevel;

    public float RespawnDelay;

    public int WarriorSpawnCount;

    public float WarriorMaxDistanceFromRally;

    public float OutOfRangeOffset;

    public CaveLevel(Dictionary<string, string> serverDictionary)
    {
        try { CaveKey = serverDictionary["CaveKey"]; } catch (Exception e) { throw new Exception("CaveKey: " + e.ToString()); }
        // Integer columns use int.Parse with the current culture, while the float columns below
        // pass the invariant culture.
        try { Id = int.Parse(serverDictionary["UpgradeId"]); } catch (Exception e) { throw new Exception("UpgradeId: " + e.ToString()); }
        try { CostAmount = int.Parse(serverDictionary["CostAmount"]); } catch (Exception e) { throw new Exception("CostAmount: " + e.ToString()); }
        // The integer is cast straight to CurrencyType. C# does not check enum casts, so a number
        // with no matching member is stored as it is.
        try { int costTypeString = int.Parse(serverDictionary["CostType"]); CostType = (CurrencyType)costTypeString; } catch (Exception e) { throw new Exception("CostType: " + e.ToString()); }
        try { AttackRadius = float.Parse(serverDictionary["CaveRadius"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("CaveRadius: " + e.ToString()); }
        try { SellAmount = int.Parse(serverDictionary["SellAmount"]); } catch (Exception e) { throw new Exception("SellAmount: " + e.ToString()); }
        try { int sellTypeString = int.Parse(serverDictionary["SellType"]); SellType = (CurrencyType)sellTypeString; } catch (Exception e) { throw new Exception("SellType: " + e.ToString()); }
        try { ExperienceToNextLevel = int.Parse(serverDictionary["ExperienceToNextLevel"]); } catch (Exception e) { throw new Exception("ExperienceToNextLevel: " + e.ToString()); }
        try { RespawnDelay = float.Parse(serverDictionary["RespawnDelay"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("RespawnDelay: " + e.ToString()); }
        try { WarriorSpawnCount = int.Parse(serverDictionary["WarriorSpawnCount"]); } catch (Exception e) { throw new Exception("WarriorSpawnCount: " + e.ToString()); }
        // The value is parsed as float, so a fractional entry like "3.5" is accepted.
        try { WarriorMaxDistanceFromRally = float.Parse(serverDictionary["WarriorMaxDistanceFromRally"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("WarriorMaxDistanceFromRally: " + e.ToString()); }
        try { OutOfRangeOffset = float.Parse(serverDictionary["OutOfRangeOffset"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("OutOfRangeOffset: " + e.ToString()); }
    }


    public CaveLevel()
    {
    }
}
