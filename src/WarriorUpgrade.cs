/*
 * Holds one upgrade level of a warrior's combat stats, parsed from a server row. Each column is
 * read in its own try block and rethrown with the column name. Attack damage is the exception: it
 * is built by passing the whole row to AttackDamage.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;
using System.Globalization;
using System.Collections.Generic;


[Serializable]
public class WarriorUpgrade
{
    public string WarriorKey;

    /// <summary>
    /// Filled from the UpgradeId column, and Warrior.GetUpgrade matches on it.
    /// </summary>
    public int Id;

    public int Hp;

    public AttackDamage AttackDamage;

    public float GroundDamageMultiplier;

    public float MoveSpeed;

    public float BaseAttackTime;

    public float IdleTimeToHeal;

    public float HealRate;

    public float HealPercentage;

    public float AttackRadius;

    public float EnemySearchInterval;

    public float WaterResistance;

    public WarriorUpgrade(Dictionary<string, string> serverDictionary)
    {
        try { WarriorKey = serverDictionary["WarriorKey"]; } catch (Exception e) { throw new Exception("WarriorKey: " + e.ToString()); }
        // IdleTimeToHeal is read before the id, so when both are bad the error names
        // IdleTimeToHeal.
        try { IdleTimeToHeal = float.Parse(serverDictionary["IdleTimeToHeal"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("IdleTimeToHeal: " + e.ToString()); }
        try { Id = int.Parse(serverDictionary["UpgradeId"]); } catch (Exception e) { throw new Exception("UpgradeId: " + e.ToString()); }
        try { Hp = int.Parse(serverDictionary["Hp"]); } catch (Exception e) { throw new Exception("Hp: " + e.ToString()); }
        try { GroundDamageMultiplier = float.Parse(serverDictionary["GroundDamageMultiplier"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("GroundDamageMultiplier: " + e.ToString()); }
        // This call is not wrapped in a try block. An exception from AttackDamage reaches the
        // caller without a column label, and the columns after it are not read.
        AttackDamage = new AttackDamage(serverDictionary);
        // These float columns use the invariant culture, while Id and Hp go through int.Parse with
        // the current culture.
        try { MoveSpeed = float.Parse(serverDictionary["MoveSpeed"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("MoveSpeed: " + e.ToString()); }
        try { BaseAttackTime = float.Parse(serverDictionary["BaseAttackTime"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("BaseAttackTime: " + e.ToString()); }
        try { HealRate = float.Parse(serverDictionary["HealRate"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("HealRate: " + e.ToString()); }
        try { HealPercentage = float.Parse(serverDictionary["HealPercentage"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("HealPercentage: " + e.ToString()); }
        try { AttackRadius = float.Parse(serverDictionary["AttackRadius"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("AttackRadius: " + e.ToString()); }
        try { WaterResistance = float.Parse(serverDictionary["WaterResistance"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("WaterResistance: " + e.ToString()); }
        try { EnemySearchInterval = float.Parse(serverDictionary["EnemySearchInterval"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("EnemySearchInterval: " + e.ToString()); }
    }


    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public WarriorUpgrade()
    {
    }
}
