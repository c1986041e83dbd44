/*
 * Holds one extra stat value for a unit at a given level, read from a server row. Each column
 * failure is rethrown as an Exception prefixed with that column's name.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;
using System.Globalization;

using UnityEngine;
using System.Collections.Generic;

public class ExtraStats
{
    public string UnitId;
    public string StatId;
    public int Level;
    public string EffectiveAgainst;
    public float StatValue;


    public ExtraStats(Dictionary<string, string> serverDictionary)
    {
        // Columns are read in this order, not in field order, so when several columns are bad the
        // message names the first one here. For example, a missing EffectiveAgainst is reported
        // before a bad Level.
        try { UnitId = serverDictionary["UnitId"]; } catch (Exception e) { throw new Exception("UnitId: " + e.ToString()); }
        try { StatId = serverDictionary["StatId"]; } catch (Exception e) { throw new Exception("StatId: " + e.ToString()); }
        try { EffectiveAgainst = serverDictionary["EffectiveAgainst"]; } catch (Exception e) { throw new Exception("EffectiveAgainst: " + e.ToString()); }
        try { Level = int.Parse(serverDictionary["Level"]); } catch (Exception e) { throw new Exception("Level: " + e.ToString()); }
        try { StatValue = float.Parse(serverDictionary["StatValue"], CultureInfo.InvariantCulture); } catch (Exception e) { throw new Exception("StatValue: " + e.ToString()); }
    }


    public ExtraStats()
    {
    }
}
