/*
 * Lists the saved map XML files as buttons and acts on a clicked map according to one of four
 * modes: open it and ask for a stage to play, edit it, rename it, or delete it. The mode buttons
 * switch modes and recolor their labels through Activate and Deactivate. OnMapButtonClicked
 * dispatches on the mode and shows input or confirmation popups, whose callbacks finish the stage
 * load, rename or delete. Popups are created on first use and later only reactivated. The open and
 * rename popups broadcast a camera gray-out event, while delete shows a gray overlay instead.
 * After a delete or rename the list is rebuilt from the folder.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class LevelBuilderMapSelectController : MonoBehaviour {

    public GameObject mapButtonPrefab;
    public GameObject inputPopupPrefab;
    public GameObject confirmationPopupPrefab;
    public GameObject grayOverlayPrefab;

    public GameObject mapListHolder;

    // Main buttons
    public tk2dUIItem renameButton;
    public tk2dUIItem deleteButton;
    public tk2dUIItem editButton;
    public tk2dUIItem openButton;
    public tk2dUIItem sendMapsButton;
    public tk2dUIItem backButton;

    public tk2dTextMesh renameButtonText, deleteButtonText, editButtonText, openButtonText;

    /// <summary>
    /// Folder under the persistent data path where maps are listed, read, written and deleted; it
    /// is set in Start, so every path built from it depends on Start having run.
    /// </summary>
    private string saveDirectory;
    /// <summary>
    /// File name, extension included, of the map last clicked; the rename and delete callbacks act
    /// on this name, so OnMapButtonClicked must set it before those popups answer.
    /// </summary>
    private string activeMapFilename;

    /// <summary>
    /// Each popup is kept after first use and reused with SetActive, so each is instantiated at
    /// most once.
    /// </summary>
    private GameObject setStagePopupInstance;
    private GameObject renameMapPopupInstance;
    private ConfirmationPopupController confirmationPopupInstance;
    private GameObject grayOverlayInstance;

    /// <summary>
    /// Current mode; the mode handlers call Activate for the new mode while this still holds the
    /// old one, pass it to Deactivate, and only then assign it.
    /// </summary>
    LevelBuilderMapSelectMode activeMode;
    /// <summary>
    /// Label color of the selected mode button; normalColor (white) is used for the others.
    /// </summary>
    public Color activeColor = new Color(0.647f, 0.062f, 0.568f, 1.0f);
    Color normalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public enum LevelBuilderMapSelectMode {
        Open, Edit, Rename, Delete
    }

    void Start()
    {
        // The mode buttons use the event that passes the clicked item, while the send and back
        // buttons use the parameterless OnClick.
        renameButton.OnClickUIItem += OnRenameButtonClicked;
        deleteButton.OnClickUIItem += OnDeleteButtonClicked;
        openButton.OnClickUIItem += OnOpenButtonClicked;
        editButton.OnClickUIItem += OnEditButtonClicked;
        sendMapsButton.OnClick += OnSendMapsButtonClicked;
        backButton.OnClick += OnBackButtonClicked;

        // CreateDirectory does nothing when the folder already exists, so the listing below always
        // has a folder to read, even on first launch.
        saveDirectory = Application.persistentDataPath +  "/Maps/";
        Directory.CreateDirectory(saveDirectory);

        // An IO error while listing is only logged, leaving the map list empty and the screen
        // usable.
        try
        {
            GenerateLevelButtons();
        }
        catch (IOException exception)
        {
            Debug.Log(exception);
        }

        // Starts in Open mode; only the Open label is colored here, and the other labels keep
        // their color from the scene.
        activeMode = LevelBuilderMapSelectMode.Open;
        Activate(LevelBuilderMapSelectMode.Open);
    }

    /// <summary>
    /// Rebuilds the map list from the .xml files in saveDirectory, one button per file, labeled
    /// with the bare file name that later methods append to saveDirectory to build paths.
    /// </summary>
    void GenerateLevelButtons()
    {
        // Delete previous map list
        foreach (Transform child in mapListHolder.transform)
        {
            // The label child is kept and every other child is treated as an old map button.
            // Destroy takes effect at frame end, so the old buttons still exist while the new ones
            // are added.
            if (child.transform.gameObject.name != "MapsLabel")
            {
                Destroy(child.gameObject);
            }
        }
        // Buttons stack downward 40 units apart starting at -40: with three files they sit at -40,
        // -80 and -120.
        float y = -40.0f;
        foreach (string filename in Directory.GetFiles(saveDirectory, "*.xml"))
        {
            string dirlessFilename = Path.GetFileName(filename);

            GameObject mapButtonInstance = (GameObject)Instantiate(mapButtonPrefab);
            mapButtonInstance.transform.parent = mapListHolder.transform;
            mapButtonInstance.transform.localPosition = new Vector3(0.0f, y);

            tk2dTextMesh mapButtonText = mapButtonInstance.GetComponent<tk2dTextMesh>();
            mapButtonText.text = dirlessFilename;
            mapButtonText.Commit();

            tk2dUIItem mapButtonItem = mapButtonInstance.GetComponent<tk2dUIItem>();
            // All map buttons share one handler, which tells them apart by reading the clicked
            // button's text.
            mapButtonItem.OnClickUIItem += OnMapButtonClicked;

            y -= 40.0f;
        }

        mapListHolder.layer = LayerMask.NameToLayer("UIElements");
    }

    void OnSendMapsButtonClicked()
    {
        MailMapsBinding.MailMaps();
    }

    /// <summary>
    /// Ignores a click on the mode that is already active; otherwise it highlights Delete, clears
    /// the previous mode's label and records Delete. The other three mode handlers follow the same
    /// steps.
    /// </summary>
    void OnDeleteButtonClicked(tk2dUIItem button)
    {
        if (activeMode == LevelBuilderMapSelectMode.Delete)
        {
            return;
        }

        // Activate must run before activeMode is reassigned, because Deactivate needs the old mode
        // to restore its label.
        Activate(LevelBuilderMapSelectMode.Delete);
        Deactivate(activeMode);

        activeMode = LevelBuilderMapSelectMode.Delete;
    }

    void OnRenameButtonClicked(tk2dUIItem button)
    {
        if (activeMode == LevelBuilderMapSelectMode.Rename)
        {
            return;
        }

        Activate(LevelBuilderMapSelectMode.Rename);
        Deactivate(activeMode);

        activeMode = LevelBuilderMapSelectMode.Rename;
    }

    void OnOpenButtonClicked(tk2dUIItem button)
    {
        if (activeMode == LevelBuilderMapSelectMode.Open)
        {
            return;
        }

        Activate(LevelBuilderMapSelectMode.Open);
        Deactivate(activeMode);

        activeMode = LevelBuilderMapSelectMode.Open;

    }

    void OnEditButtonClicked(tk2dUIItem button)
    {
        if (activeMode == LevelBuilderMapSelectMode.Edit)
        {
            return;
        }

        Activate(LevelBuilderMapSelectMode.Edit);
        Deactivate(activeMode);

        activeMode = LevelBuilderMapSelectMode.Edit;
    }

    /// <summary>
    /// Dispatches a map click on activeMode. Open loads the map XML and asks for a stage number,
    /// and Edit hands the XML straight to the level manager. Rename asks for a new file name, and
    /// Delete asks for confirmation.
    /// </summary>
    void OnMapButtonClicked(tk2dUIItem button)
    {
        string text = button.gameObject.GetComponent<tk2dTextMesh>().text;
        activeMapFilename = text;

        switch (activeMode)
        {
            case LevelBuilderMapSelectMode.Open:
                // A failed read yields an empty string, which is passed on to LoadMap unchanged.
                string xmlContents = LoadXMLContents(text);
                GameHandler.Instance.LevelManager.LoadMap(xmlContents);

                // Callbacks are subscribed only when the popup is first created, so reactivating
                // it later adds no duplicate handlers.
                if (setStagePopupInstance == null)
                {
                    setStagePopupInstance = Instantiate(inputPopupPrefab) as GameObject;

                    InputPopupController inputPopupController = setStagePopupInstance.GetComponent<InputPopupController>();
                    inputPopupController.HeaderText = "Load Stage";
                    inputPopupController.EmptyDisplayText = "Stage";
                    inputPopupController.OnSet += OnLoadStage;
                    inputPopupController.OnCancel += OnCancelSetStage;
                }
                else
                {
                    setStagePopupInstance.SetActive(true);
                }

                Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

                break;
            case LevelBuilderMapSelectMode.Edit:
                string xmlContents2 = LoadXMLContents(text);
                GameHandler.Instance.LevelManager.EditMap(xmlContents2);
                break;
            case LevelBuilderMapSelectMode.Rename:
                if (renameMapPopupInstance == null)
                {
                    renameMapPopupInstance = Instantiate(inputPopupPrefab) as GameObject;

                    InputPopupController inputPopupController = renameMapPopupInstance.GetComponent<InputPopupController>();
                    inputPopupController.HeaderText = "Rename Map";
                    inputPopupController.EmptyDisplayText = "New filename";
                    inputPopupController.OnSet += OnRenameMap;
                    inputPopupController.OnCancel += OnCancelRenameMap;
                }
                else
                {
                    renameMapPopupInstance.SetActive(true);
                }

                Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

                break;
            case LevelBuilderMapSelectMode.Delete:
                // Delete grays the screen with its own overlay object instead of broadcasting the
                // camera gray-out event.
                if (grayOverlayInstance == null)
                {
                    grayOverlayInstance = Instantiate(grayOverlayPrefab) as GameObject;
                }
                else
                {
                    grayOverlayInstance.SetActive(true);
                }

                if (confirmationPopupInstance == null)
                {
                    GameObject confirmationPopupObjectInstance = Instantiate(confirmationPopupPrefab) as GameObject;

                    confirmationPopupInstance = confirmationPopupObjectInstance.GetComponent<ConfirmationPopupController>();
                }
                else
                {
                    confirmationPopupInstance.gameObject.SetActive(true);
                }

                // These handlers are subscribed on every delete click, and both confirm and cancel
                // remove them again, which keeps them from piling up across clicks.
                confirmationPopupInstance.OnNo += OnCancelDeleteMap;
                confirmationPopupInstance.OnYes += OnConfirmDeleteMap;
                // The header shows the displayed file name, extension included.
                confirmationPopupInstance.HeaderText = "Are you sure you want to delete " + text;
                confirmationPopupInstance.YesButtonText = "YES";
                confirmationPopupInstance.NoButtonText = "Oops!";

                break;
        }
    }

    void OnBackButtonClicked()
    {
        Application.LoadLevel("LevelBuilderMain");
    }

    /// <summary>
    /// Deletes the chosen file and rebuilds the list. It then unsubscribes and hides the popup so
    /// the next delete click can subscribe afresh.
    /// </summary>
    void OnConfirmDeleteMap()
    {
        grayOverlayInstance.SetActive(false);

        File.Delete(saveDirectory + activeMapFilename);
        
        GenerateLevelButtons();

        confirmationPopupInstance.OnYes -= OnConfirmDeleteMap;
        confirmationPopupInstance.OnNo -= OnCancelDeleteMap;
        confirmationPopupInstance.gameObject.SetActive(false);
    }

    void OnCancelDeleteMap()
    {
        grayOverlayInstance.SetActive(false);

        confirmationPopupInstance.OnYes -= OnConfirmDeleteMap;
        confirmationPopupInstance.OnNo -= OnCancelDeleteMap;
        confirmationPopupInstance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty input means stage 1; text that is not a whole number makes int.Parse throw before
    /// anything is loaded. Tutorials are turned off before the stage is loaded.
    /// </summary>
    void OnLoadStage(string stage)
    {
        int stageInt = 1;
        if (!string.IsNullOrEmpty(stage))
        {
            stageInt = int.Parse(stage);
        }

        GameHandler.Instance.LevelManager.AllowTutorial = false;
        // When LoadStage reports failure the method returns with the popup still shown, so another
        // stage can be entered.
        if (!GameHandler.Instance.LevelManager.LoadStage(stageInt))
        {
            return;
        }

        GameHandler.Instance.LoadScene("GameScene", false);
        setStagePopupInstance.SetActive(false);
    }

    void OnCancelSetStage()
    {
        setStagePopupInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// An empty name returns early and leaves the popup open. Otherwise the old map is read, parsed
    /// as a MapLayout, given the entered text as MapName, and saved under that text plus .xml.
    /// </summary>
    void OnRenameMap(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            return;
        }

        renameMapPopupInstance.SetActive(false);

        string xmlContents = LoadXMLContents(activeMapFilename);
        MapLayout mapLayout = XmlManager.LoadInstanceAsXml(xmlContents, typeof(MapLayout)) as MapLayout;
        mapLayout.MapName = filename;

        // The new file is saved before the old one is deleted, so a failed save leaves the
        // original in place. If the new name equals the old file name, nothing is deleted.
        XmlManager.SaveInstanceAsXml(filename + ".xml", saveDirectory, typeof(MapLayout), mapLayout);
        // The comparison ignores case, so entering Level1 for level1.xml counts as the same name
        // and nothing is deleted.
        if (!string.Equals(filename + ".xml", activeMapFilename, System.StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(saveDirectory + activeMapFilename);
        }

        GenerateLevelButtons();

        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnCancelRenameMap()
    {
        renameMapPopupInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Reads the whole file at saveDirectory plus the given name; any exception, such as a missing
    /// file, is swallowed and an empty string is returned.
    /// </summary>
    string LoadXMLContents(string mapFilename)
    {
        string retVal = string.Empty;
        try
        {
            using (StreamReader streamReader = new StreamReader(saveDirectory + mapFilename))
            {
                retVal = streamReader.ReadToEnd();
            }
        }
        catch
        {
            return string.Empty;
        }

        return retVal;
    }

    /// <summary>
    /// Colors the label of the given mode's button with activeColor; Deactivate below restores
    /// normalColor in the same way for each of the four modes.
    /// </summary>
    void Activate(LevelBuilderMapSelectMode button)
    {
        switch (button)
        {
            case LevelBuilderMapSelectMode.Open:
                openButtonText.color = activeColor;
                break;
            case LevelBuilderMapSelectMode.Edit:
                editButtonText.color = activeColor;
                break;
            case LevelBuilderMapSelectMode.Rename:
                renameButtonText.color = activeColor;
                break;
            case LevelBuilderMapSelectMode.Delete:
                deleteButtonText.color = activeColor;
                break;
        }
    }

    void Deactivate(LevelBuilderMapSelectMode button)
    {
        switch (button)
        {
            case LevelBuilderMapSelectMode.Open:
                openButtonText.color = normalColor;
                break;
            case LevelBuilderMapSelectMode.Edit:
                editButtonText.color = normalColor;
                break;
            case LevelBuilderMapSelectMode.Rename:
                renameButtonText.color = normalColor;
                break;
            case LevelBuilderMapSelectMode.Delete:
                deleteButtonText.color = normalColor;
                break;
        }
    }
}
