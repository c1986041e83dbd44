/*
 * Makes a toggle button open and close a parent panel. Turning it on sends "AnimateSlideOut" up
 * the hierarchy and turning it off sends "AnimateSlideIn".
 */
using UnityEngine;

public class LevelBuilderTabButtonController : MonoBehaviour
{
    // Use this for initialization
    void Start() {
        tk2dUIToggleButton button = GetComponent<tk2dUIToggleButton>();
        // The button is forced off before the handler is attached, so this reset cannot send a
        // slide message.
        button.IsOn = false;
        button.OnToggle += OnButtonToggle;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnButtonToggle(tk2dUIToggleButton button)
    {
        if (button.IsOn)
        {
            SendMessageUpwards("AnimateSlideOut", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SendMessageUpwards("AnimateSlideIn", SendMessageOptions.DontRequireReceiver);
        }
    }
}
