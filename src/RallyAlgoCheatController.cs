using UnityEngine;

/// <summary>
/// Cheat button that switches the units' rally algorithm: each click flips it, keeps the choice in
/// PlayerPrefs and tells the units already fighting.
/// </summary>
public class RallyAlgoCheatController : MonoBehaviour
{
	public const string EventRallyAlgoModeChanged = "EventRallyAlgoModeChanged";
	public const string RallyAlgoModeKey = "RallyAlgoMode";

	void Awake()
	{
		GetComponent<tk2dUIItem>().OnClick += OnClicked;
	}

	void OnClicked()
	{
		int mode = PlayerPrefs.GetInt(RallyAlgoModeKey, (int)RallyAlgo.Team_Optimized);
		mode = mode == (int)RallyAlgo.Team_Optimized ? (int)RallyAlgo.SelfOptimized : (int)RallyAlgo.Team_Optimized;

		PlayerPrefs.SetInt(RallyAlgoModeKey, mode);
		PlayerPrefs.Save();

		Messenger<int>.Broadcast(EventRallyAlgoModeChanged, mode, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
