/// <summary>
/// Holds the Messenger event names for tutorial start, tutorial end, step completion and step
/// text-box up and down animations. TutorialLevelTwoHandler broadcasts several of them as literal
/// strings with the same values.
/// </summary>
public class TutorialMessages
{
	public const string EVENT_STEP_COMPLETED = "savethecave.event.tutorialmessages.step.completed";
	public const string EVENT_STARTED = "savethecave.event.tutorialmessages.started";
	public const string EVENT_ENDED = "savethecave.event.tutorialmessages.ended";
	public const string EVENT_STEP_UP_ANIMATION_COMPLETED = "savethecave.event.tutorialmessages.step.up.animation.completed";
    public const string EVENT_STEP_DOWN_ANIMATION_COMPLETED = "savethecave.event.tutorialmessages.step.down.animation.completed";
}
