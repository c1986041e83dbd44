/*
 * Leads the player from the item shop to the spawn-wave button. Load disables the item HUD toggle;
 * closing the shop disables the spawn button and schedules Play half a second later, which
 * re-enables it and moves the spotlight onto it. Clicking the spawn button starts a radius change
 * whose end handler clears itself and advances the step.
 */
using UnityEngine;

public class TutorialHighlightStartWave : TutorialStepBase
{
    void Start()
    {
    }

    void OnEnable()
    {
        Messenger.AddListener("EventItemShopClosed", OnItemShopClosed);
        Messenger.AddListener("EventSpawnWaveButtonClicked", OnSpawnWaveButtonClicked);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("EventItemShopClosed", OnItemShopClosed);
        Messenger.RemoveListener("EventSpawnWaveButtonClicked", OnSpawnWaveButtonClicked);
    }

    public override void Load()
    {
        base.Load();

        ItemHudController ctr = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
        ctr.toggleButtonController.button.enabled = false;
    }

    public override void Play()
    {
        base.Play();

        SpawnWaveButton spawnButton = FindObjectOfType(typeof(SpawnWaveButton)) as SpawnWaveButton;
        spawnButton.button.enabled = true;
        spotlightController.Move(spawnButton.transform.position, 1000, true);
        spotlightController.OnSpotlightAnimatedMoveEnded = OnSpotlightMoveChanged;
    }

    public override void Stop()
    {
        base.Stop();
    }

    private void OnSpotlightMoveChanged(TutorialSpotlightController spotlight)
    {
        // Cleared so later spotlight moves do not call back into this step.
        spotlight.OnSpotlightAnimatedMoveEnded = null;
    }

    private void OnSpotlightRadiusChange(TutorialSpotlightController spotlight)
    {
        // Cleared before advancing so later radius changes do not advance this step again.
        spotlight.OnSpotlightAnimatedChangeRadiusEnded = null;
        AdvanceProgress();
    }

    private void OnItemShopClosed()
    {
        SpawnWaveButton spawnButton = FindObjectOfType(typeof(SpawnWaveButton)) as SpawnWaveButton;
        spawnButton.button.enabled = false;

        Invoke("Play", 0.5f);
    }

    private void OnSpawnWaveButtonClicked()
    {
        spotlightController.ChangeRadius(30, 50, true);
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightRadiusChange;
    }
}
