/*
 * A tutorial step that turns on the item shop's highlighted sale button after the first wave is
 * cleared, and advances when the shop is opened. Load advances at once if BoneBarricadeIntroDone
 * is saved. Its listeners are registered only while enabled, and the level handler enables only
 * the current head step.
 */
using UnityEngine;

public class TutorialShowSale : TutorialStepBase 
{
	private void Start()
    {
	}

	private void OnEnable()
    {
        Messenger<Wave>.AddListener("EventWaveCleared", OnWaveCleared);
        Messenger.AddListener("EventItemShopOpened", OnItemShopOpened);
	}
	
	private void OnDisable()
    {
        Messenger<Wave>.RemoveListener("EventWaveCleared", OnWaveCleared);
        Messenger.RemoveListener("EventItemShopOpened", OnItemShopOpened);
	}

	public override void Load()
	{
		base.Load();
	    if (PlayerPrefs.HasKey("BoneBarricadeIntroDone"))
	    {
	        AdvanceProgress();
	    }
    }
    	
	public override void Play()
	{
		base.Play();
	}
	
	public override void Stop()
	{
		base.Stop();
	}
	
	#region Event Handlers
	private void OnWaveCleared(Wave waveData)
    {
		// Only the wave with WaveId 1 triggers the sale button.
		if (waveData.WaveId == 1)
		{
			var shop = FindObjectOfType(typeof(ItemShopHandler)) as ItemShopHandler;
			shop.EnableSaleButton(true, true);
		}
	}

	private void OnItemShopOpened()
	{
		AdvanceProgress();
	}
	#endregion

}
