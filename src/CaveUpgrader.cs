/*
 * Detects objects whose tag is in detectTags entering or leaving this trigger, notifies them
 * through SendMessage and raises range events. It also adds up experience toward TargetExperience,
 * shown on a bar created on first use. While occupied by a non-local hero, enter and exit are both
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CaveUpgrader : MonoBehaviour {

	public List<string> detectTags = new List<string>();
	public GameObject experienceBarPrefab;
	public float upgradeAmount = 1;
	public float upgradeRate = 1;
	public bool occupied;
	public bool occupantLocalHero = true;

	public Action<GameObject> OnUpgraderEnterRange;
	public Action OnExperiencePointsMet;
	public Action<CaveUpgrader> OnDestroyUpgrader;
	public Action<GameObject> OnUpgraderExitRange;
	public Action<float, float> OnExperienceChanged;
	
	private GameObject experienceBar;
	private List<GameObject> contactedObjects = new List<GameObject>();

	private float currentExperience;
	private float targetExperience;
	private bool disableExperienceGain;

	public CaveUnitsDelegate CaveOwnObject;

	public float TargetExperience
	{
		get {return targetExperience;}
		set {targetExperience = value;}
	}
	
	public bool DisableExperienceGain
	{
		get { return disableExperienceGain; }
		set
		{
			disableExperienceGain = value;
			// Turning gain off also disables the trigger collider, so no range messages are sent
			// until it is enabled again.
			GetComponent<Collider>().enabled = !disableExperienceGain;
		}
	}

	void Awake ()
	{

	}

	void OnEnable ()
	{

	}
	
	void OnDisable ()
	{

	}

	void Start () 
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (occupied && !occupantLocalHero)
		{
			return;
		}

		foreach(string tag in detectTags)
		{
			// Each list entry is checked separately, so a tag listed twice notifies the object
			// twice.
			if (other.CompareTag(tag))
			{
				other.gameObject.SendMessage("UpgradableCaveInRange", this, SendMessageOptions.DontRequireReceiver);
				if (OnUpgraderEnterRange != null)
				{
					OnUpgraderEnterRange(other.gameObject);
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (occupied && !occupantLocalHero)
		{
			return;
		}

		foreach(string tag in detectTags)
		{
			if (other.CompareTag(tag))
			{
				other.gameObject.SendMessage("UpgradableCaveOutOfRange", this, SendMessageOptions.DontRequireReceiver);
				if (OnUpgraderExitRange != null)
				{
					OnUpgraderExitRange(other.gameObject);
				}
			}
		}
	}

	public void CaveUpgraderWillBeDestroyed()
	{
		if (OnDestroyUpgrader != null)
		{
			OnDestroyUpgrader(this);
		}
	}

	public void ResetExperience()
	{
		currentExperience = 0;
	}

	public void ShowExperienceBar()
	{
		// Does nothing while gain is disabled; the bar is instantiated once and reused.
		if (disableExperienceGain){return;}

		if (experienceBar == null)
		{
			experienceBar = (GameObject) Instantiate(experienceBarPrefab);
			experienceBar.transform.parent = transform;
			experienceBar.transform.localPosition = new Vector2(61f, 30f);
		}
		experienceBar.SetActive(true);
	}

	public float GetPercentage()
	{
		// Float division: a target of zero yields infinity, or NaN when current experience is also
		// zero.
		return currentExperience/targetExperience;

	}

	public void HideExperienceBar()
	{
		if (experienceBar != null)
		{
			experienceBar.SetActive(false);
		}
	}
	
	public void SetExperience(float experience)
	{
		currentExperience = experience;
		if (experienceBar != null)
		{
			experienceBar.GetComponent<ExperienceBarController>().ChangeExperience(currentExperience / targetExperience);
		}
	}

	public void AddExperience(float experience, bool withCallback)
	{
		if (disableExperienceGain || targetExperience <= 0){ return;}

		currentExperience += experience;
		if (experienceBar != null)
		{
			experienceBar.GetComponent<ExperienceBarController>().ChangeExperience(currentExperience / targetExperience);

			// This check runs only once the bar exists. With target 10 and current 8, adding 5
			// shows 1.3 on the bar, leaves 3 and raises OnExperiencePointsMet. Adding 25 from 0
			// leaves 15, because the target is subtracted once.
			if (currentExperience >= targetExperience)
			{
				currentExperience = currentExperience - targetExperience;
				if (OnExperiencePointsMet != null)
				{
					OnExperiencePointsMet();
				}
			}
		}
		
		if (withCallback && OnExperienceChanged != null)
		{
			// Receives the value after any rollover and the amount added.
			OnExperienceChanged(currentExperience, experience);
		}
	}

	public delegate bool CaveUnitsDelegate(GameObject go);
}
