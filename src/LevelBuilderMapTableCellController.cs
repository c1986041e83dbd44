/*
 * Displays one row of a map list. Each property stores its string and pushes it straight into a
 * display component taken from its holder transform. The text properties set a tk2dTextMesh and
 * call Commit so the mesh shows the new text. The preview property turns the string into a sprite
 * id by name. The getters only return the stored strings. Each holder must carry the matching
 * component before its setter is used.
 */
using UnityEngine;

public class LevelBuilderMapTableCellController : MonoBehaviour
{
    public Transform MapPreviewHolder;
    public Transform MapNameHolder;
    public Transform MapSizeHolder;
    public Transform DateCreatedHolder;
    public Transform TimeCreatedHolder;
    public tk2dUIItem OpenButton;
    public tk2dUIItem EditButton;
    public tk2dUIItem RenameButton;
    public tk2dUIItem DeleteButton;

    /// <summary>
    /// These backing values start null and change only through the setters, so reading a property
    /// before assigning it gives null.
    /// </summary>
    private string mapPreviewFilename = null;
    private string mapName = null;
    private string mapSize = null;
    private string dateCreated = null;
    private string timeCreated = null;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string MapPreviewFilename
    {
        get
        {
            return mapPreviewFilename;
        }
        set
        {
            mapPreviewFilename = value;
            tk2dSprite mapPreview = MapPreviewHolder.GetComponent<tk2dSprite>();
            // The string is used as a sprite name within the collection the sprite already uses.
            // Only the resulting id changes what is drawn.
            mapPreview.spriteId = mapPreview.GetSpriteIdByName(mapPreviewFilename);
        }
    }

    public string MapName
    {
        get
        {
            return mapName;
        }
        set
        {
            mapName = value;
            tk2dTextMesh mapNameText = MapNameHolder.GetComponent<tk2dTextMesh>();
            mapNameText.text = mapName;
            // tk2dTextMesh applies a text change when Commit is called, so the row only updates
            // after this line.
            mapNameText.Commit();
        }
    }

    public string MapSize
    {
        get
        {
            return mapSize;
        }
        set
        {
            mapSize = value;
            tk2dTextMesh mapSizeText = MapSizeHolder.GetComponent<tk2dTextMesh>();
            mapSizeText.text = mapSize;
            mapSizeText.Commit();
        }
    }

    public string DateCreated
    {
        get
        {
            return dateCreated;
        }
        set
        {
            dateCreated = value;
            tk2dTextMesh dateCreatedText = DateCreatedHolder.GetComponent<tk2dTextMesh>();
            dateCreatedText.text = dateCreated;
            dateCreatedText.Commit();
        }
    }

    public string TimeCreated
    {
        get
        {
            return timeCreated;
        }
        set
        {
            timeCreated = value;
            tk2dTextMesh timeCreatedText = TimeCreatedHolder.GetComponent<tk2dTextMesh>();
            timeCreatedText.text = timeCreated;
            timeCreatedText.Commit();
        }
    }
}
