using System;
using UnityEngine;

/// <summary>
/// A monster frozen by the icebox: it stands still (move speed times 0) and shows icy blue for its
/// Duration, or until Unfreeze. It freezes once it starts; Freeze(true) on a frozen monster starts
/// its duration again. OnFreeze and OnUnfreeze tell its network copy.
/// </summary>
public class IceboxDebuff : Effect
{
	private static readonly Color iceColor = new Color(0.55f, 0.8f, 1f);

	public Action OnFreeze;
	public Action OnUnfreeze;

	private tk2dBaseSprite sprite;

	private void Awake()
	{
		Duration = 3f;
	}

	private void Start()
	{
		Freeze(false);
	}

	public void Freeze(bool restart)
	{
		if (isStarted)
		{
			if (restart)
			{
				// Setting the duration of a running effect starts its wait again.
				Duration = Duration;
			}
			return;
		}

		Modifier stop = new Modifier();
		stop.amount = 0f;
		stop.subsequentStackAmount = 0f;
		stop.type = Modifier.ModifierType.Multiplicative;
		AddModifier(StatID.MoveSpeed, stop);

		GetComponent<EffectsController>().AddEffect(this);
		PlayEffect(true);

		if (OnFreeze != null)
		{
			OnFreeze();
		}
	}

	public void Unfreeze()
	{
		EndFX();
	}

	protected override void PrepareFX()
	{
		base.PrepareFX();

		sprite = GetComponent<tk2dBaseSprite>();
		sprite.color = iceColor;
	}

	public override void EndFX()
	{
		if (sprite != null && sprite.color == iceColor)
		{
			sprite.color = Color.white;
		}

		base.EndFX();

		if (OnUnfreeze != null)
		{
			OnUnfreeze();
		}
	}
}
