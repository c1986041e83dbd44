/*
 * Describes a warrior type parsed from a server row, and finds one of its upgrade levels by id.
 * The constructor reads each column in its own try block and rethrows any failure as an Exception
 * prefixed with the column name. It does not set WarriorUpgrades or ExtraStats, and
 * WarriorUpgrades must be assigned before GetUpgrade runs.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Warrior
{
    // From client only data
    public UnitType UnitType;
    // End client only data

    public string Name;
    public WarriorUpgrade[] WarriorUpgrades;
    public string WarriorKey;
    public ExtraStats[] ExtraStats;
    public string EncyclopediaIcon;
    public string EncyclopediaPortrait;
    public CombatType CombatType;
    public string[] StrongAgainst;

    public Warrior(Dictionary<string, string> serverDictionary)
    {
        try 
        {
            Name = serverDictionary["Name"];
        }
        catch (Exception e) 
        {
            throw new Exception("Name: " + e.ToString());
        }
        try
        {
            WarriorKey = serverDictionary["WarriorKey"];
            // EnumHelper derives UnitType from the key, so a key it can't convert fails under the
            // WarriorKey label.
            UnitType = EnumHelper.GetEnumValueFromXmlAttrName<UnitType>(WarriorKey);
        }
        catch (Exception e)
        {
            throw new Exception("WarriorKey: " + e.ToString());
        }
        try
        {
            EncyclopediaIcon = serverDictionary["EncyclopediaIcon"];
        }
        catch (Exception e)
        {
            throw new Exception("EncyclopediaIcon: " + e.ToString());
        }
        try
        {
            EncyclopediaPortrait = serverDictionary["EncyclopediaPortrait"];
        }
        catch (Exception e)
        {
            throw new Exception("EncyclopediaPortrait: " + e.ToString());
        }
        try 
        {
            CombatType = EnumHelper.GetEnumValueFromXmlAttrName<CombatType>(serverDictionary["CombatType"]);
        }
        catch (Exception e) 
        {
            throw new Exception("CombatType: " + e.ToString());
        }
        try 
        {
            // The value is split on commas with no trimming. "A,B" gives two entries, and an empty
            // value gives one empty entry.
            StrongAgainst = serverDictionary["StrongAgainst"].Split(',');
        }
        catch (Exception e) 
        {
            throw new Exception("StrongAgainst: " + e.ToString());
        }
    }


    public Warrior()
    {
    }
    /// <summary>
    /// Returns the first upgrade whose Id equals level, or null if none does. Count and First each
    /// run the filter, and a null WarriorUpgrades array makes Where throw.
    /// </summary>
    public WarriorUpgrade GetUpgrade(int level)
    {
        var query = WarriorUpgrades.Where(upgrade => (upgrade.Id == level));
        if (query.Count() > 0)
        {
            return query.First();
        }
        return null;
    }
}
