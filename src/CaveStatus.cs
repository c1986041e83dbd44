/*
 * Records whether a cave is enabled, locked or disabled, together with its highest upgrade id and
 * its unlock wave id, all parsed from a server row.
 */
using System;using System.Collections.Generic;using System.Collections;using System.Linq;

using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;

public class CaveStatus
{
    /// <summary>
    /// The XmlEnum attributes give each member a lowercase name, which is used when the enum is
    /// written or read as XML.
    /// </summary>
    public enum CStatus
    {
        [XmlEnum("enabled")]
        Enabled,
        [XmlEnum("locked")]
        Locked,
        [XmlEnum("disabled")]
        Disabled
    }

    public string CaveKey;
    public int MaxUpgradeId;
    public CStatus Status;
    public int UnlockWaveId;

    public CaveStatus(Dictionary<string, string> serverDictionary)
    {
        try { CaveKey = serverDictionary["CaveKey"]; } catch (Exception e) { throw new Exception("CaveKey: " + e.ToString()); }
        try { MaxUpgradeId = int.Parse(serverDictionary["MaxUpgradeId"]); } catch (Exception e) { throw new Exception("MaxUpgradeId: " + e.ToString()); }
        try
        {
            string statusString = serverDictionary["Status"];
            // Status arrives as text and EnumHelper converts it, and a failure there is reported
            // under the Status label.
            Status = EnumHelper.GetEnumValueFromXmlAttrName<CStatus>(statusString);
        }
        catch (Exception e) { throw new Exception("Status: " + e.ToString()); }
        try { UnlockWaveId = int.Parse(serverDictionary["UnlockWaveId"]); } catch (Exception e) { throw new Exception("UnlockWaveId: " + e.ToString()); }
    }


    public CaveStatus()
    {
    }
}
