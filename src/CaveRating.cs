/*
 * Holds four integer ratings for one cave, read from a server row. A missing column or a value
 * that isn't an integer throws an Exception prefixed with the column name.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;

using System.Collections.Generic;

public class CaveRating
{
    /// <summary>
    /// Ties the rating to its cave, but it is only copied from the row and not checked against any
    /// Cave.
    /// </summary>
    public string CaveKey;

    public int HPRating;

    public int AttackRating;

    public int SpeedRating;

    public int RangeRating;

    public CaveRating(Dictionary<string, string> serverDictionary)
    {
        try { CaveKey = serverDictionary["CaveKey"]; } catch (Exception e) { throw new Exception("CaveKey: " + e.ToString()); }
        try { HPRating = int.Parse(serverDictionary["HPRating"]); } catch (Exception e) { throw new Exception("HPRating: " + e.ToString()); }
        try { AttackRating = int.Parse(serverDictionary["AttackRating"]); } catch (Exception e) { throw new Exception("AttackRating: " + e.ToString()); }
        try { SpeedRating = int.Parse(serverDictionary["SpeedRating"]); } catch (Exception e) { throw new Exception("SpeedRating: " + e.ToString()); }
        try { RangeRating = int.Parse(serverDictionary["RangeRating"]); } catch (Exception e) { throw new Exception("RangeRating: " + e.ToString()); }
    }


    /// <summary>
    /// Leaves CaveKey null and every rating at zero.
    /// </summary>
    public CaveRating()
    {
    }
}
