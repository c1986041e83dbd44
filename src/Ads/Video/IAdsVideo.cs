using System;

namespace Ads.Video
{
	// One video ad network as AdsVideo drives it. The events carry the ad's id.
	public interface IAdsVideo
	{
		string AdId { get; }
		bool HasPreloadedVideoAd { get; }

		event Action<string> OnVideoAdPreloaded;
		event Action<string> OnVideoFullyWatched;
		event Action<string> OnVideoPlayed;
		event Action<string> OnVideoStopped;

		void Initialize();
		void Deinitialize();
		void ShowVideo();
	}
}
