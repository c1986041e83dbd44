// Stand-in for tk2dUIItemDelay: after a click its item takes no press for delay seconds of real time.
using System;
using UnityEngine;

public class tk2dUIItemDelay : tk2dUIBaseItemControl
{
	public float delay;

	private void OnEnable()
	{
		if (Item != null)
		{
			Item.OnClick += Clicked;
		}
	}

	private void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= Clicked;
		}
	}

	private void Clicked()
	{
		if (delay > 0)
		{
			uiItem.blockedUntil = Time.realtimeSinceStartup + delay;
		}
	}
}
