/*
 * Holds a monster's health, speed and attack ratings exactly as they are read from a server row.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;

using System.Collections.Generic;

public class MonsterRating
{
    public string MonsterKey;

    /// <summary>
    /// Ratings are kept as raw strings, so any text is accepted and only a missing column makes the
    /// constructor throw.
    /// </summary>
    public string HealthRating;

    public string SpeedRating;

    public string AttackRating;

    public MonsterRating(Dictionary<string, string> serverDictionary)
    {
        try { MonsterKey = serverDictionary["MonsterKey"]; } catch (Exception e) { throw new Exception("MonsterKey: " + e.ToString()); }
        try { HealthRating = serverDictionary["HealthRating"]; } catch (Exception e) { throw new Exception("HealthRating: " + e.ToString()); }
        try { SpeedRating = serverDictionary["SpeedRating"]; } catch (Exception e) { throw new Exception("SpeedRating: " + e.ToString()); }
        try { AttackRating = serverDictionary["AttackRating"]; } catch (Exception e) { throw new Exception("AttackRating: " + e.ToString()); }
    }


    public MonsterRating()
    {
    }
}
