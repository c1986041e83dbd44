/*
 * Builds a cave definition from a server row of string keys and values, and finds one of its
 * upgrade levels by id. The dictionary constructor reads each column in turn. Any missing key or
 * parse failure is rethrown as an Exception whose message starts with the column name, so the
 * first bad column stops construction. That constructor does not fill CaveUpgrades or CaveRatings,
 * and CaveUpgrades must be assigned before GetLevel is called.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Cave
{
    // From client only data
    public CaveType CaveType;
    // End client only data
    public string Name;
    public string WarriorSpawnId;
    public CaveLevel[] CaveUpgrades;
    public CaveRating CaveRatings;
    public int UnlockCost;
    public string Description;
    public string Type;
    public string CaveKey;


    public Cave(Dictionary<string, string> serverDictionary)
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
            WarriorSpawnId = serverDictionary["WarriorSpawnId"];
        }
        catch (Exception e)
        {
            throw new Exception("WarriorSpawnId: " + e.ToString());
        }
        try
        {
            // UnlockCost uses int.Parse with the current culture, so a value such as "10.5" fails
            // here.
            UnlockCost = int.Parse(serverDictionary["UnlockCost"]);
        }
        catch (Exception e)
        {
            throw new Exception("UnlockCost: " + e.ToString());
        }
        try
        {
            Description = serverDictionary["Description"];
        }
        catch (Exception e)
        {
            throw new Exception("Description: " + e.ToString());
        }
        try
        {
            Type = serverDictionary["Type"];
        }
        catch (Exception e)
        {
            throw new Exception("Type: " + e.ToString());
        }
        try
        {
            CaveKey = serverDictionary["CaveKey"];
            // EnumHelper derives the cave enum from the key, and a failure there is also reported
            // under the CaveKey label.
            CaveType = EnumHelper.GetEnumValueFromXmlAttrName<CaveType>(CaveKey);
        }
        catch (Exception e)
        {
            throw new Exception("CaveKey: " + e.ToString());
        }
    }


    public Cave()
    {
    }

    /// <summary>
    /// Returns the first entry of CaveUpgrades whose Id equals level, or null when none matches.
    /// With ids 1, 2, 2, a request for 2 returns the earlier entry. A null CaveUpgrades makes the
    /// Where call throw.
    /// </summary>
    public CaveLevel GetLevel(int level)
    {
        var query = CaveUpgrades.Where(caveLevel => (caveLevel.Id == level));
        if (query.Count() > 0)
        {
            return query.First();
        }
        return null;
    }
}
