/*
 * Holds the numbers for one upgrade level of an item ability, parsed from a server row. Every
 * column is required. A missing key or bad number throws an Exception naming that column, and
 * later columns are then not read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class ItemAbilityUpgrade
{
    public string ItemKey;

    /// <summary>
    /// Read from the UpgradeId column.
    /// </summary>
    public int UpgradeId;
    public int Cost;
    public int Count;
    /// <summary>
    /// Damage, Health, Count, Cost and Quantity are integers here, so a row value like "12.5" fails
    /// to parse. Duration, Radius, Cooldown and FireSpread accept decimals.
    /// </summary>
    public int Damage;
    public float Duration;
    public float Radius;
    public float Cooldown;
    public int Health;
    public int Quantity;
    public float FireSpread;

    public ItemAbilityUpgrade(Dictionary<string, string> serverDictionary)
    {
        try { ItemKey = serverDictionary["ItemKey"]; } catch (Exception e) { throw new Exception("ItemKey: " + e.ToString()); }
        try { UpgradeId = int.Parse(serverDictionary["UpgradeId"]); } catch (Exception e) { throw new Exception("UpgradeId: " + e.ToString()); }
        try { Cost = int.Parse(serverDictionary["Cost"]); } catch (Exception e) { throw new Exception("Cost: " + e.ToString()); }
        try { Count = int.Parse(serverDictionary["Count"]); } catch (Exception e) { throw new Exception("Count: " + e.ToString()); }
        try { Damage = int.Parse(serverDictionary["Damage"]); } catch (Exception e) { throw new Exception("Damage: " + e.ToString()); }
        // Float columns use the invariant culture, so "0.5" parses the same on every machine,
        // whereas the int.Parse calls use the current culture.
        try { Duration = float.Parse(serverDictionary["Duration"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Duration: " + e.ToString()); }
        try { Radius = float.Parse(serverDictionary["Radius"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Radius: " + e.ToString()); }
        try { Cooldown = float.Parse(serverDictionary["Cooldown"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("Cooldown: " + e.ToString()); }
        try { Health = int.Parse(serverDictionary["Health"]); } catch (Exception e) { throw new Exception("Health: " + e.ToString()); }
        try { Quantity = int.Parse(serverDictionary["Quantity"]); } catch (Exception e) { throw new Exception("Quantity: " + e.ToString()); }
        try { FireSpread = float.Parse(serverDictionary["FireSpread"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("FireSpread: " + e.ToString()); }
    }


    public ItemAbilityUpgrade()
    {
    }
}
