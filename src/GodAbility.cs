/*
 * Describes god abilities and their per-level upgrades, each built from a server row of string
 * columns. Both dictionary constructors read one column per try block and rethrow any failure as
 * an Exception that starts with the column name, so the first bad column ends construction.
 * GodAbility's constructor fills only its descriptive fields. The Upgrades array has to be
 * assigned separately before GetUpgrade can search it by upgrade level.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Stores data about a God ability.  This inherits the structure of the AllAbilities xml tab
/// </summary>
public class GodAbilityUpgrade
{
    public string AbilityId;
    public int Level;
    public float Cooldown;
    public float Duration;
    public float Damage;
    public int Count;
    public float Radius;
    public string Description;
    public string SubDescription;
    public int Cost;
    public float Slow;
    public float SlowStack;

    public GodAbilityUpgrade(Dictionary<string, string> serverDictionary)
    {
        try { AbilityId = serverDictionary["AbilityId"]; } catch (Exception e) { throw new Exception("AbilityId: " + e.ToString()); }
        try { Description = serverDictionary["Description"]; } catch (Exception e) { throw new Exception("Description: " + e.ToString()); }
        try { SubDescription = serverDictionary["SubDescription"]; } catch (Exception e) { throw new Exception("SubDescription: " + e.ToString()); }
        // Level is read from the UpgradeId column, and GodAbility.GetUpgrade matches against it.
        try { Level = int.Parse(serverDictionary["UpgradeId"]); } catch (Exception e) { throw new Exception("UpgradeId: " + e.ToString()); }
        // The values below are parsed with the invariant culture, so a decimal point is read the
        // same way on every machine.
        try { Cooldown = float.Parse(serverDictionary["Cooldown"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Cooldown: " + e.ToString()); }
        try { Duration = float.Parse(serverDictionary["Duration"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Duration: " + e.ToString()); }
        try { Damage = float.Parse(serverDictionary["Damage"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Damage: " + e.ToString()); }
        // Count and Cost are integers, so a value such as "2.5" fails with a format error, unlike
        // the float columns around them.
        try { Count = int.Parse(serverDictionary["Count"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Count: " + e.ToString()); }
        try { Radius = float.Parse(serverDictionary["Radius"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Radius: " + e.ToString()); }
        try { Cost = int.Parse(serverDictionary["Cost"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Cost: " + e.ToString()); }
        try { Slow = float.Parse(serverDictionary["Slow"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Slow: " + e.ToString()); }
        try { SlowStack = float.Parse(serverDictionary["SlowStack"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("SlowStack: " + e.ToString()); }
    }


    public GodAbilityUpgrade()
    {
    }
}


/// <summary>
/// This class holds the variables associated with the given GodAbility.
/// </summary>
public class GodAbility
{
    public string Id;
    public string[] StageAllowed;
    /// <summary>
    /// Neither constructor sets this array, and GetUpgrade searches it.
    /// </summary>
    public GodAbilityUpgrade[] Upgrades;
    public string Description;
    public string SubDescription;

    public string EncyclopediaPortrait;
    public string EncyclopediaPreview;
    public string EncyclopediaIcon;
    public string Name;

    public GodAbility(Dictionary<string, string> serverDictionary)
    {
        try { Id = serverDictionary["Id"]; } catch (Exception e) { throw new Exception("Id: " + e.ToString()); }
        // The StageAllowed column is split on commas with no trimming. "1,2, 3" gives "1", "2" and
        // " 3", and an empty value gives a single empty entry.
        try { string stageAllowedString = serverDictionary["StageAllowed"];
            List<string> stageAllowedList = stageAllowedString.Split(',').ToList<string>();
            StageAllowed = stageAllowedList.ToArray();
        }
        catch (Exception e) { throw new Exception("StageAllowed: " + e.ToString()); }
        try { Description = serverDictionary["Description"]; } catch (Exception e) { throw new Exception("Description: " + e.ToString()); }
        try { SubDescription = serverDictionary["SubDescription"]; } catch (Exception e) { throw new Exception("SubDescription: " + e.ToString()); }
        try { EncyclopediaPortrait = serverDictionary["EncyclopediaPortrait"]; } catch (Exception e) { throw new Exception("EncyclopediaPortrait: " + e.ToString()); }
        try { EncyclopediaPreview = serverDictionary["EncyclopediaPreview"]; } catch (Exception e) { throw new Exception("EncyclopediaPreview: " + e.ToString()); }
        try { EncyclopediaIcon = serverDictionary["EncyclopediaIcon"]; } catch (Exception e) { throw new Exception("EncyclopediaIcon: " + e.ToString()); }
        try { Name = serverDictionary["Name"]; } catch (Exception e) { throw new Exception("Name: " + e.ToString()); }
    }

    /// <summary>
    /// Leaves every field null, including Upgrades.
    /// </summary>
    public GodAbility(){}

    /// <summary>
    /// Returns the first upgrade whose Level equals upgradeId, or null when none matches. Count and
    /// First each run the filter over the array. A null Upgrades array makes Where throw.
    /// </summary>
    public GodAbilityUpgrade GetUpgrade(int upgradeId)
    {
        var level = Upgrades.Where(upgrade => (upgrade.Level == upgradeId));
        if (level.Count() > 0)
        {
            return level.First();
        }
        return null;
    }
}
