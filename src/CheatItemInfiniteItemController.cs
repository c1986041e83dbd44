/*
 * A tk2d button toggles the shared enableCheat flag on the scene's Cheats object and copies it to
 * the item HUD, the game controller's item ability handler and the god ability manager. It also
 * rewrites its label to show ON or OFF. The scene objects are found lazily and cached by the
 * properties below.
 */
using UnityEngine;

public class CheatItemInfiniteItemController : MonoBehaviour {
    public tk2dTextMesh textMesh;
    public tk2dUIItem button;

    private GameController gameController = null;
    private ItemHudController itemHudController = null;
    private GodAbilityManager godAbilityManager = null;
    private Cheats cheats = null;

	void Start () {
        button.OnClickUIItem += ButtonSelected;
        SetTextDisplay();
	}

    void ButtonSelected(tk2dUIItem item) {
        // The flag lives on the Cheats object rather than here, so other code reading
        // Cheats.enableCheat sees the same state.
        Cheats.enableCheat = !Cheats.enableCheat;
        SetTextDisplay();
        ItemHudController.EnableCheat = Cheats.enableCheat;
        GameController.itemAbilityHandler.EnableCheat = Cheats.enableCheat;
        GodAbilityManager.EnableCheat = Cheats.enableCheat;
    }

    void SetTextDisplay() {
        // Keeps only the text before the first colon, so "Label: OFF" becomes "Label: ON". A label
        // with no colon keeps its whole text and gets the status appended.
        string[] text = textMesh.text.Split(':');
        string status = Cheats.enableCheat ? "ON" : "OFF";
        textMesh.text = text[0] + ": " + status;
    }

    /// <summary>
    /// Each lookup property searches the scene only while its cache is null, including after a
    /// cached object is destroyed, since Unity compares destroyed objects equal to null.
    /// </summary>
    GameController GameController {
        get {
            if (gameController == null) {
                gameController = FindObjectOfType(typeof(GameController)) as GameController;
            }

            return gameController;
        }
    }

    ItemHudController ItemHudController {
        get {
            if (itemHudController == null) {
                itemHudController = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
            }

            return itemHudController;
        }
    }

    GodAbilityManager GodAbilityManager {
        get {
            if (godAbilityManager == null) {
                godAbilityManager = FindObjectOfType(typeof(GodAbilityManager)) as GodAbilityManager;
            }

            return godAbilityManager;
        }
    }

    Cheats Cheats {
        get {
            if (cheats == null) {
                cheats = FindObjectOfType(typeof(Cheats)) as Cheats;
            }

            return cheats;
        }
    }
}
