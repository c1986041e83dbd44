using UnityEngine;

/// <summary>
/// Speeds up or slows whoever stands on ice through the MoveSpeed modifier it is given. While the
/// host walks on the ice its animation is held still, so it seems to slide; any other state (a
/// fight, a death) plays normally. StackCounter counts the ice tiles the host is on.
/// </summary>
public class IceSlideEffect : Effect
{
	private ISkid skid;
	private bool skidding;

	void Awake()
	{
		skid = GetComponent(typeof(ISkid)) as ISkid;
	}

	void Update()
	{
		if (isStarted && !isExpired)
		{
			ChangeObjectAnimationState();
		}
	}

	/// <summary>
	/// Holds the animation while the host moves and lets it play otherwise. A frozen host's pause
	/// belongs to the freeze, which resumes it when it ends.
	/// </summary>
	public void ChangeObjectAnimationState()
	{
		if (skid == null)
		{
			return;
		}

		ObjectAnimationState state = skid.GetAnimationState();
		if (state == ObjectAnimationState.Freeze)
		{
			skidding = false;
			return;
		}

		bool moving = state == ObjectAnimationState.Move;

		if (moving && !skidding)
		{
			skidding = true;
			skid.StartSkid();
		}
		else if (!moving && skidding)
		{
			ResumeAnimation();
		}
	}

	public void ResumeAnimation()
	{
		if (skidding)
		{
			skidding = false;
			skid.EndSkid();
		}
	}

	public override void EndFX()
	{
		ResumeAnimation();
		base.EndFX();
	}
}
