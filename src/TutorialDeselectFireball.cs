/*
 * Walks the player through deselecting the active item. Load finds the item HUD and advances at
 * once if its toggle button is already unselected; Start then places this step beside that button,
 * so Load must run before Start. A cleared wave calls Play to raise the textbox, and the
 * item-canceled event lowers it and advances. OnDisable unregisters both listeners and drops the
 * HUD reference.
 */
using UnityEngine;

public class TutorialDeselectFireball : TutorialStepBase
{
    public TutorialTextboxController textBoxController;

    private ItemHudController itemHud;

    void Start()
    {
        textBoxController.OnAnimationUpComplete = OnHandleUpAnimationComplete;
        textBoxController.OnAnimationDownComplete = OnHandleDownAnimationComplete;

        textBoxController.ChangeText("Disable active item!");

        Vector3 pos = itemHud.toggleButtonController.transform.position;
        // Offsets the step 75 right and 90 up from the toggle button so the textbox sits beside
        // it.
        pos.x += 75;
        pos.y += 90;
        transform.position = pos;
    }

    void OnEnable()
    {
        Messenger.AddListener("EventItemCanceled", OnItemCanceled);
        Messenger<Wave>.AddListener("EventWaveCleared", OnWaveCleared);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("EventItemCanceled", OnItemCanceled);
        Messenger<Wave>.RemoveListener("EventWaveCleared", OnWaveCleared);

        itemHud = null;
    }

    public override void Load()
    {
        base.Load();

        itemHud = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;

        if(itemHud.toggleButtonController.IsSelected() == false)
        {
            AdvanceProgress();
        }
    }

    public override void Play()
    {
        base.Play();

        textBoxController.MoveUp();
    }

    public override void Stop()
    {
        base.Stop();
    }

    private void OnHandleUpAnimationComplete()
    {
    }

    private void OnHandleDownAnimationComplete()
    {
    }

    private void OnWaveCleared(Wave waveData)
    {
        Play();
    }

    private void OnItemCanceled()
    {
        textBoxController.MoveDown();
        AdvanceProgress();
    }
}
