using UnityEngine;

/// <summary>
/// Holds the identifier a tab reports when selected.
/// </summary>
public class LevelBuilderTabToggleButtonController : MonoBehaviour
{

    public string Identifier;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

}
