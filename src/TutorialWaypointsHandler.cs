/*
 * Sets forcedWaypoint on the scene object named "MonsterSpawner" in Start. It clears the flag when
 * a TutorialStepElkAppears step finishes its text-box down animation, or when this component is
 * disabled.
 */
using UnityEngine;

public class TutorialWaypointsHandler : MonoBehaviour 
{
	
	private MonsterSpawner spawner;

	void Start () 
	{
		spawner = GameObject.Find("MonsterSpawner").GetComponent<MonsterSpawner>();
		ForceWaypoint();
	}

    private void OnEnable()
    {
        Messenger<ITutorialStep>.AddListener(TutorialMessages.EVENT_STEP_DOWN_ANIMATION_COMPLETED, OnTutorialStepCompleted);
    }
	
	void OnDisable ()
    {
		spawner.forcedWaypoint = false;
        Messenger<ITutorialStep>.RemoveListener(TutorialMessages.EVENT_STEP_DOWN_ANIMATION_COMPLETED, OnTutorialStepCompleted);
	}
    	
	private void OnDestroy()
    {
	}

	private void ForceWaypoint()
	{
		spawner.forcedWaypoint = true;
	}

    private void OnTutorialStepCompleted(ITutorialStep step)
    {
		// The type comparison is exact, so subclasses of TutorialStepElkAppears do not match.
		if (step.GetType() == typeof(TutorialStepElkAppears))
		{
			spawner.forcedWaypoint = false;
		}
	}
}
