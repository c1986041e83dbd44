/*
 * Holds the descriptive data for one item ability, parsed from a server row, with its upgrades
 * held in a separate array.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Stores data about an item ability.  This inherits the structure of the AllAbilities xml tab
/// </summary>
public class ItemAbility
{
    public string ItemKey;

    public string Name;
    public string Description;
    /// <summary>
    /// Stored as a parsed integer rather than a bool, so any integer the server sends is kept as it
    /// is.
    /// </summary>
    public int Enabled;
    public int UnlockStage;
    /// <summary>
    /// Neither constructor fills this array.
    /// </summary>
    public ItemAbilityUpgrade[] Upgrades;

    public ItemAbility(Dictionary<string, string> serverDictionary)
    {
        try { ItemKey = serverDictionary["ItemKey"]; } catch (Exception e) { throw new Exception("ItemKey: " + e.ToString()); }
        try { Name = serverDictionary["Name"]; } catch (Exception e) { throw new Exception("Name: " + e.ToString()); }
        try { Description = serverDictionary["Description"]; } catch (Exception e) { throw new Exception("Description: " + e.ToString()); }
        try { Enabled = int.Parse(serverDictionary["Enabled"]); } catch (Exception e) { throw new Exception("Enabled: " + e.ToString()); }
        try { UnlockStage = int.Parse(serverDictionary["UnlockStage"]); } catch (Exception e) { throw new Exception("UnlockStage: " + e.ToString()); }
    }


    public ItemAbility()
    {
    }
}
