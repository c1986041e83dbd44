/*
 * Passes a toggle button's state on as a slide message up the hierarchy, with on meaning slide
 * out. The handler is attached before the button is forced off, so any toggle event raised by that
 * reset is also passed on.
 */
using UnityEngine;

public class MapCollectionToggleButtonController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        tk2dUIToggleButton button = GetComponent<tk2dUIToggleButton>();
        button.OnToggle += OnToggle;
        button.IsOn = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnToggle(tk2dUIToggleButton button)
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
