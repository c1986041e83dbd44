/*
 * Opens a hero-throw popup as soon as the step loads. Closing the popup calls Stop, which stops
 * the base step and then advances tutorial progress.
 */
using System;
using UnityEngine;

public class TutorialStepIntroduceRockThrow : TutorialStepBase
{
	public GameObject tutorialHeroThrowPopupPrefab;

	public override void Load ()
	{
		base.Load();
		Play();
	}

	public override void Play ()
	{
		base.Play();
		GameObject popupInstance = (GameObject)Instantiate(tutorialHeroThrowPopupPrefab);
		popupInstance.GetComponent<TutorialHeroThrowPopUpController>().OnPopUpClosed = new Action<TutorialHeroThrowPopUpController>(OnPopUpClosed);		
	}

	public override void Stop ()
	{
		base.Stop();
		AdvanceProgress();
	}

	private void OnPopUpClosed(TutorialHeroThrowPopUpController controller)
	{
		Stop();
	}
}
