/*
 * A tutorial step that damages the bone barricade with barricadeID 2 and waits for the player to
 * repair it. Load either skips the step, when RepairIntroDone is saved, or places the step beside
 * the barricade and locks the item shop button and cave slots. Half a second after Start,
 * DelayPlay deals damage and Play zooms the spotlight onto the barricade. When the spotlight
 * animation ends, the text box rises. When the barricade's health is full, the flag is saved and
 * Advance widens the spotlight. That second radius animation ends in Stop, which unlocks the shop
 * and slots, schedules the next wave and advances progress.
 */
using UnityEngine;

public class TutorialHealTheBoneBarricade : TutorialStepBase
{
	public TutorialTextboxController textBoxController;
	private BoneBarricadeController targetBarricade;
	private bool repaired;
	
	private void Start()
	{
		// Both callbacks must be hooked before Play, because the spotlight's end handler calls
		// MoveUp.
		textBoxController.OnAnimationUpComplete = HandleUpAnimationComplete;
		textBoxController.OnAnimationDownComplete = HandleDownAnimationComplete;
		textBoxController.ChangeText("Stand next to this bone wall to repair it!");
		Invoke("DelayPlay", 0.5f);
	}
	
	private void OnDisable()
	{
		targetBarricade = null;
	}

	private void FindTheCorrectBarricade()
	{
		// Only the first barricade with ID 2 is taken. Its OnHealthFull subscription is removed
		// again in OnHealthFull.
		var allBarricades = FindObjectsOfType(typeof(BoneBarricadeController)) as BoneBarricadeController[];
		foreach (BoneBarricadeController barricade in allBarricades)
		{
			if (barricade.barricadeID == 2)
			{
				targetBarricade = barricade;
				targetBarricade.health.OnHealthFull += OnHealthFull;
				break;
			}
		}
	}
	
	private void DamageBarricade()
	{
		// The damage is 80% of maximum HP whatever the current health is; for example, MaxHP 100
		// deals 80 damage.
		float damage = targetBarricade.health.MaxHP * 0.8f;
		targetBarricade.damageReceiver.TakeDamage(damage, null);
	}

	private void DelayPlay()
	{
		DamageBarricade();
		Play();
	}

	private void Advance()
	{
		textBoxController.StopLoopArrow();
		textBoxController.MoveDown();
		spotlightController.ChangeRadius(300f, 250f, true);
		// OnRadiusChangeEnd is registered again here; repaired is already true, so this time it
		// ends the step instead of raising the text box.
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnRadiusChangeEnd;
	}
	
	public override void Load()
	{
		base.Load();
	    // With the repair intro already done, the step only schedules the next wave and advances,
	    // without positioning or locking anything.
	    if (PlayerPrefs.HasKey("RepairIntroDone"))
	    {
	        var monsterWaveHandler = (MonsterWavesHandler) FindObjectOfType(typeof(MonsterWavesHandler));
	        monsterWaveHandler.ScheduleNextWave(false);
	        AdvanceProgress();
	        return;
	    }

	    var itemShopHandler = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
	    itemShopHandler.itemShopButton.enabled = false;

	    FindTheCorrectBarricade();
	    Vector3 position = TutorialPointConverter.ConvertToUIPosition(targetBarricade.transform.position);
	    // Shifts the step 100 right and 130 up from the barricade's UI position.
	    position.x += 100;
	    position.y += 130;
	    transform.position = position;
	    tutorialObjectsHandler.EnableCaveSlots(false);
    }

	public override void Play()
	{
		base.Play();
		spotlightController.On = true;
		spotlightController.ChangeRadius(300f, 0f, false);
		Vector3 finalPos = targetBarricade.transform.position;
		// The spotlight is centred 30 units above the barricade's transform position.
		finalPos.y += 30;
		spotlightController.Move(finalPos, 0f, false);
		spotlightController.ChangeRadius(20f, 200f, true);
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnRadiusChangeEnd;
	}
	
	public override void Stop()
	{
		base.Stop();
		var monsterWaveHandler = (MonsterWavesHandler) FindObjectOfType(typeof(MonsterWavesHandler));
		monsterWaveHandler.ScheduleNextWave(false);
		tutorialObjectsHandler.EnableCaveSlots(true);
		var itemShopHandler = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
		itemShopHandler.itemShopButton.enabled = true;
		AdvanceProgress();
	}

	private void LoopArrow()
	{
		textBoxController.LoopArrow(1f);
	}
	
	#region Event Handlers
	private void HandleUpAnimationComplete()
	{
		Invoke("LoopArrow", 1f);
	}
	
	private void HandleDownAnimationComplete()
	{
		spotlightController.On = false;
	}
	
	private void OnRadiusChangeEnd(TutorialSpotlightController spotlight)
	{
		// The callback is cleared before branching, so each registration is handled once.
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
		
		if (repaired)
		{
			Stop();
		}
		else
		{
			textBoxController.MoveUp();
		}
	}
	
	private void OnMoveEnd(TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedMoveEnded = null;
    }

	private void OnHealthFull()
	{
		// The flag is written only the first time the barricade is repaired.
		if (!PlayerPrefs.HasKey("RepairIntroDone"))
		{
			PlayerPrefs.SetInt("RepairIntroDone", 1);
			PlayerPrefs.Save();
		}

		repaired = true;
		// Unsubscribing keeps later full heals from running Advance again.
		targetBarricade.health.OnHealthFull -= OnHealthFull;

		Advance();
	}
	#endregion

}
