/*
 * Passes a finished close animation to parents as the UpgradeHutUIClosed message.
 */
using UnityEngine;

public class UpgradeUIAnimationController : MonoBehaviour {

    void Start ()
    {
    }

    void Update ()
    {
    }

    void FinishedPlayingUpgradeHutUICloseAnimation()
    {
        SendMessageUpwards("UpgradeHutUIClosed");
    }
}
