/*
 * Shows a hero-throw tip once. Start opens the popup and pauses; when the open animation ends, the
 * "HeroThrowPreview" clip plays ignoring time scale so it moves while paused. Pressing the button
 * records the shown key, and after the dust settles the popup closes. The close end notifies the
 * listener, stops the animator, resumes and destroys the object.
 */
using UnityEngine;

public class TutorialHeroThrowPopUpController : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key set to 1 when the button is pressed.
    /// </summary>
    public const string HeroThrowPopUpShownKey = "HeroThrowPopUpShownKey";
    public ButtonWithDustController buttonController;
    public AnimatePopUp popUpAnimation;
    public tk2dSpriteAnimator spriteAnimator;

    public System.Action<TutorialHeroThrowPopUpController> OnPopUpClosed;

    void Start()
    {
        popUpAnimation.OpenPopUp();
        GameHandler.Instance.PauseHandler.Pause(gameObject, true, false, true);
    }

    void OnEnable()
    {
        // Subscriptions are paired with OnDisable so handlers are detached whenever the object is
        // disabled or destroyed.
        popUpAnimation.OnOpenPopUpFinished += OnPopUpOpen;
        popUpAnimation.OnClosePopUpFinished += OnPopUpClose;
        buttonController.OnButtonPressed += OnButtonPressed;
        buttonController.OnDustSettled += OnDustSettled;
    }

    void OnDisable()
    {
        popUpAnimation.OnOpenPopUpFinished -= OnPopUpOpen;
        popUpAnimation.OnClosePopUpFinished -= OnPopUpClose;
        buttonController.OnButtonPressed -= OnButtonPressed;
        buttonController.OnDustSettled -= OnDustSettled;
    }

    void OnPopUpOpen()
    {
        var clip = spriteAnimator.GetClipByName("HeroThrowPreview");
        spriteAnimator.IgnoreTimeScalePlay(clip);
    }

    void OnPopUpClose()
    {
        if (OnPopUpClosed != null)
        {
            OnPopUpClosed(this);
        }

        spriteAnimator.Stop();

        GameHandler.Instance.PauseHandler.Resume(gameObject);
        Destroy(gameObject);
    }

    void OnButtonPressed()
    {
        // Saved on press, before the close animation, so the flag is kept even if the popup never
        // finishes closing.
        PlayerPrefs.SetInt(HeroThrowPopUpShownKey, 1);
        PlayerPrefs.Save();
    }

    void OnDustSettled()
    {
        popUpAnimation.ClosePopUp();
    }
}
