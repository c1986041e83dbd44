using System.Collections.Generic;
using UnityEngine;

// Pauses the game for owners: each owner's Pause (the last one counts) stays until Resume(owner). While any owner
// asked to freeze time the time scale is 0 (the earlier scale comes back after); while any asked
// to mute music the music is muted (it comes back if the player has it on). grayOut grays the
// screen (EventGrayOutCamera) until that owner resumes (EventCancelGrayOutCamera).
public class PauseHandler : MonoBehaviour
{
	private class Request
	{
		public GameObject owner;
		public bool grayOut;
		public bool muteBgm;
		public bool freezeTime;
	}

	private readonly List<Request> requests = new List<Request>();
	private bool timeFrozen;
	private float timeScaleBefore = 1f;
	private bool bgmMuted;

	public void Pause(GameObject owner, bool grayOut, bool muteBgm, bool freezeTime)
	{
		Request previous = Remove(owner);
		requests.Add(new Request { owner = owner, grayOut = grayOut, muteBgm = muteBgm, freezeTime = freezeTime });
		if (grayOut && (previous == null || !previous.grayOut))
		{
			Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		Apply();
	}

	public void Resume(GameObject owner)
	{
		Request request = Remove(owner);
		if (request != null && request.grayOut)
		{
			Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		Apply();
	}

	// Forgets every owner and lets the game run.
	public void Reset()
	{
		requests.Clear();
		Apply();
	}

	private Request Remove(GameObject owner)
	{
		Request request = requests.Find(r => ReferenceEquals(r.owner, owner));
		if (request != null)
		{
			requests.Remove(request);
		}
		return request;
	}

	private void Apply()
	{
		bool freeze = requests.Exists(r => r.freezeTime);
		if (freeze && !timeFrozen)
		{
			timeScaleBefore = Time.timeScale;
			Time.timeScale = 0f;
		}
		else if (!freeze && timeFrozen)
		{
			Time.timeScale = timeScaleBefore;
		}
		timeFrozen = freeze;

		bool mute = requests.Exists(r => r.muteBgm);
		if (mute && !bgmMuted)
		{
			Singleton<SoundStatus>.Instance.BgmMute = true;
		}
		else if (!mute && bgmMuted && Singleton<SoundStatus>.Instance.BgmOn)
		{
			Singleton<SoundStatus>.Instance.BgmMute = false;
		}
		bgmMuted = mute;
	}
}
