using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the hero upgrade a cave for free by dancing at it. Caves report themselves in and out of
/// range ("UpgradableCaveInRange" / "UpgradableCaveOutOfRange" from CaveUpgrader). While CanUpgrade
/// and EnableUpgradeCapability hold and a cave in range gains experience, the hero starts upgrading
/// the nearest such cave (OnStartUpgrading) and gives it upgradeAmount * UpgradeMultiplier
/// experience every upgradeRate seconds. Leaving the cave, the cave ceasing to gain, or the
/// capability turned off ends it with OnStopUpgrading; CanUpgrade turned off pauses it silently.
/// </summary>
public class HeroCaveUpgrader : MonoBehaviour
{
	public Action OnStartUpgrading;
	public Action OnStopUpgrading;

	public float UpgradeMultiplier = 1f;

	private List<CaveUpgrader> cavesInRange = new List<CaveUpgrader>();
	private CaveUpgrader caveToUpgrade;
	private bool isUpgrading;
	private bool canUpgrade;
	private bool enableUpgradeCapability = true;
	private float timeSinceLastGain;

	/// <summary>
	/// The cave being upgraded; null while not upgrading.
	/// </summary>
	public CaveUpgrader CaveToUpgrade
	{
		get { return caveToUpgrade; }
	}

	public bool CanUpgrade
	{
		get { return canUpgrade; }
		set
		{
			canUpgrade = value;

			if (!canUpgrade)
			{
				StopUpgrading(false);
			}
		}
	}

	public bool EnableUpgradeCapability
	{
		get { return enableUpgradeCapability; }
		set
		{
			enableUpgradeCapability = value;

			if (!enableUpgradeCapability)
			{
				StopUpgrading(true);
			}
		}
	}

	void OnDisable()
	{
		StopUpgrading(false);
	}

	void Update()
	{
		if (!isUpgrading)
		{
			if (canUpgrade && enableUpgradeCapability)
			{
				CaveUpgrader cave = GetNearestUpgradableCave();
				if (cave != null)
				{
					StartUpgrading(cave);
				}
			}
			return;
		}

		if (!IsUpgradable(caveToUpgrade))
		{
			StopUpgrading(true);
			return;
		}

		timeSinceLastGain += Time.deltaTime;
		float interval = Mathf.Max(caveToUpgrade.upgradeRate, 0.01f);

		while (isUpgrading && timeSinceLastGain >= interval)
		{
			timeSinceLastGain -= interval;
			caveToUpgrade.AddExperience(caveToUpgrade.upgradeAmount * UpgradeMultiplier, true);
		}
	}

	/// <summary>
	/// Sent by a CaveUpgrader whose trigger the hero entered.
	/// </summary>
	void UpgradableCaveInRange(CaveUpgrader upgrader)
	{
		if (upgrader == null || cavesInRange.Contains(upgrader))
		{
			return;
		}

		cavesInRange.Add(upgrader);
		upgrader.OnDestroyUpgrader += UpgradableCaveOutOfRange;
	}

	void UpgradableCaveOutOfRange(CaveUpgrader upgrader)
	{
		if (upgrader == null || !cavesInRange.Contains(upgrader))
		{
			return;
		}

		cavesInRange.Remove(upgrader);
		upgrader.OnDestroyUpgrader -= UpgradableCaveOutOfRange;

		if (isUpgrading && upgrader == caveToUpgrade)
		{
			StopUpgrading(true);
		}
	}

	private void StartUpgrading(CaveUpgrader cave)
	{
		caveToUpgrade = cave;
		isUpgrading = true;
		timeSinceLastGain = 0f;
		cave.ShowExperienceBar();

		if (OnStartUpgrading != null)
		{
			OnStartUpgrading();
		}
	}

	private void StopUpgrading(bool notify)
	{
		if (!isUpgrading)
		{
			return;
		}

		isUpgrading = false;

		if (caveToUpgrade != null)
		{
			caveToUpgrade.HideExperienceBar();
		}
		caveToUpgrade = null;

		if (notify && OnStopUpgrading != null)
		{
			OnStopUpgrading();
		}
	}

	private CaveUpgrader GetNearestUpgradableCave()
	{
		cavesInRange.RemoveAll(cave => cave == null);

		CaveUpgrader nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (CaveUpgrader cave in cavesInRange)
		{
			if (!IsUpgradable(cave))
			{
				continue;
			}

			float distance = Vector2DHelper.DistanceBetwenPoints(cave.transform.position, transform.position);
			if (distance < nearestDistance)
			{
				nearest = cave;
				nearestDistance = distance;
			}
		}

		return nearest;
	}

	private bool IsUpgradable(CaveUpgrader cave)
	{
		return cave != null && cave.gameObject.activeInHierarchy && !cave.DisableExperienceGain
			&& !(cave.occupied && !cave.occupantLocalHero);
	}
}
