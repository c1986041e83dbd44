/*
 * Shows three monster stat strings in text meshes. Awake caches the meshes, and each property sets
 * its text and commits it. The properties must therefore be assigned after Awake, for example
 * right after instantiating an active prefab.
 */
using UnityEngine;

public class NewMonsterStatBox : MonoBehaviour {

    public GameObject attackStatHolder;
    public GameObject defenseStatHolder;
    public GameObject speedStatHolder;

    private tk2dTextMesh attackStatTextMesh;
    private tk2dTextMesh defenseStatTextMesh;
    private tk2dTextMesh speedStatTextMesh;

    // Use this for initialization
    void Start () {
	
	}

    void Awake()
    {
        attackStatTextMesh = attackStatHolder.GetComponent<tk2dTextMesh>();
        defenseStatTextMesh = defenseStatHolder.GetComponent<tk2dTextMesh>();
        speedStatTextMesh = speedStatHolder.GetComponent<tk2dTextMesh>();
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Write-only, so the shown stat cannot be read back through this class.
    /// </summary>
    public string attackStatText
    {
        set
        {
            attackStatTextMesh.text = value;
            attackStatTextMesh.Commit();
        }
    }

    public string defenseStatText
    {
        set
        {
            defenseStatTextMesh.text = value;
            defenseStatTextMesh.Commit();
        }
    }

    public string speedStatText
    {
        set
        {
            speedStatTextMesh.text = value;
            speedStatTextMesh.Commit();
        }
    }
}
