using UnityEngine;

/// <summary>
/// Written by TreeCustomization and read by BurnableTreeCustomization to choose between the path
/// and decoration setups.
/// </summary>
public class TreeTypeHolder : MonoBehaviour
{
    public enum TreeType
    {
        Path,
        Decoration
    }

    public TreeType type;
    public int treeID; //used in network mode to synchronize add tree activity
}
