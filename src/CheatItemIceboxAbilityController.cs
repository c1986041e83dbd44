/*
 * Lets a tk2d button spawn one icebox item prefab at a time: a click instantiates the prefab and
 * shows the text, and further clicks are ignored until the icebox-used message resets the flag and
 * hides the text.
 */
using UnityEngine;

public class CheatItemIceboxAbilityController : MonoBehaviour {
    public tk2dUIItem item;
    public GameObject iceboxItemPrefab;
    public Renderer textRenderer;

    private bool canUse = true;

    void Awake() {
        textRenderer.enabled = false;
    }
    
    // Use this for initialization
    void Start () {
        item.OnClickUIItem += HandleItemOnClickUIItem;
    }

    void HandleItemOnClickUIItem (tk2dUIItem obj)
    {
		if (!canUse) {
			return;
		}

		canUse = false;

		Instantiate (iceboxItemPrefab);

        textRenderer.enabled = true;
    }

    void OnEnable() {
        // The listener is attached only while enabled, so a use message sent while this object is
        // disabled does not reset canUse.
        Messenger.AddListener("savethecave.event.item.icebox.used", OnItemUse);
    }

    void OnDisable() {
        Messenger.RemoveListener("savethecave.event.item.icebox.used", OnItemUse);
    }

    void OnItemUse() {
        canUse = true;
        textRenderer.enabled = false;
    }
}
