/*
 * Satisfies ITutorialStep with methods that do nothing: IsEventBased always returns false and
 * SetCallback ignores its argument.
 */
using UnityEngine;

public class TutorialStepStart : MonoBehaviour, ITutorialStep {
	
	public void Play( bool ignoreTimeScale ) {	}
	
	public void Stop( bool ignoreTimeScale ) {	}
	
	public void SetIsEventBased( bool eventBased ) {	}
	
	public void SetIsIgnoredTimeScale( bool ignoredTimeScale ) {	}
	
#region Additional Start
	public bool IsEventBased() {
		return false;
	}

	public void SetCallback( ITutorialStepCallback callback ) {	}
  #endregion Additional Start
}
