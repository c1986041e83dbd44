using UnityEngine;

// The player's sound settings, kept in PlayerPrefs: sound effects on or off, music on or off; and
// whether the music is muted for now (not kept).
public class SoundStatus : Singleton<SoundStatus>
{
	private const string SfxOnKey = "SfxOn";
	private const string BgmOnKey = "BgmOn";

	protected SoundStatus()
	{
	}

	public bool SfxOn
	{
		get { return PlayerPrefs.GetInt(SfxOnKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(SfxOnKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	// Switching the music off mutes it at once, switching it on unmutes it.
	public bool BgmOn
	{
		get { return PlayerPrefs.GetInt(BgmOnKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(BgmOnKey, value ? 1 : 0);
			PlayerPrefs.Save();
			Singleton<BGMPlayer>.Instance.Mute = !value;
		}
	}

	public bool BgmMute
	{
		get { return Singleton<BGMPlayer>.Instance.Mute; }
		set { Singleton<BGMPlayer>.Instance.Mute = value; }
	}
}
