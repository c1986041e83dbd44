/*
 * Serializable data record holding the texts, upgrade id and illustration name for one upgrade
 * alert.
 */
using UnityEngine;

[System.Serializable]
public class CaveUpgradeAlertDetail
{
    public int UpgradeId;
    public string Title;
    public string Header;
    public string Description;
    public string IllustrationName;
}
