/*
 * Holds empty lifecycle methods and no state or behavior.
 */
using UnityEngine;

public class TutorialIntroPopup : MonoBehaviour
{

	void Awake()
	{
	
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
