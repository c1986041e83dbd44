/*
 * Holds a default sprite name and an eaten sprite name; its Start and Update are empty.
 */
using UnityEngine;

public class FoodSpriteNames : MonoBehaviour
{
    private string defaultName;
    private string eatenName;
    public string DefaultName { get { return defaultName; } set{ this.defaultName = value; } }
    public string EatenName { get { return eatenName; } set{ this.eatenName = value; } }

    void Start()
    {
    }
    void Update ()
    {
    }
}
