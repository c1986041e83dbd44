/*
 * Keeps a registry of video ad providers keyed by their AdId, plus a list of the ones that
 * currently have a preloaded video. RegisterVideoAd subscribes to the provider's events and
 * initializes it. When the provider reports a preload, it joins the available list, which is kept
 * sorted by ascending priority. ShowVideo() then plays the head of that list. A stopped video
 * drops its provider from the list until it preloads again, and OnNoAvailableVideo fires whenever
 * the list ends up empty. UnRegisterVideoAd undoes the subscriptions and deinitializes the
 * provider.
 */
using System;
using System.Collections.Generic;

namespace Ads.Video
{
	public class AdsVideo
	{
		#region Data

		/// <summary>
		/// The same instance is stored in both collections, so a priority changed through the
		/// dictionary is also seen by the available list.
		/// </summary>
		private class VideoAdInfo
		{
			public IAdsVideo videoAd;
			public int priority;

			public VideoAdInfo(IAdsVideo videoAd, int priority)
			{
				this.videoAd = videoAd;
				this.priority = priority;
			}
		}

		/// <summary>
		/// Holds every registered provider, whether or not it has a video ready.
		/// </summary>
		private Dictionary<string,VideoAdInfo> videoAdsDictionary = 
			new Dictionary<string,VideoAdInfo>();
		/// <summary>
		/// Holds only providers that reported a preload since their last stop, sorted with the
		/// lowest priority number first.
		/// </summary>
		private List<VideoAdInfo> availableVideos = 
			new List<VideoAdInfo>();

		#region Events

		public Action<string> OnVideoAvailable = delegate {};
		public Action<string> OnVideoFullyWatched = delegate {};
		public Action<string> OnVideoPlayed = delegate {};
		public Action<string> OnVideoStopped = delegate {};
		public Action OnNoAvailableVideo = delegate {};

		#endregion

		#endregion

		#region Core functions

		public bool HasAvailableVideoAd
		{
			get {
				return availableVideos.Count > 0;
			}
		}

		/// <summary>
		/// Returns the provider ShowVideo() would use, or null when nothing is preloaded.
		/// </summary>
		public IAdsVideo GetAvailableVideo()
		{
			if(HasAvailableVideoAd)
				return availableVideos[0].videoAd;
			else
				return null;
		}

		public bool HasRegisteredVideoAd(string videoAdId)
		{
			return videoAdsDictionary.ContainsKey(videoAdId);
		}

		public void RegisterVideoAd(IAdsVideo videoAd, int priority)
		{
			// A duplicate id is logged and ignored, so the first registration keeps its priority
			// and event subscriptions.
			if(videoAdsDictionary.ContainsKey(videoAd.AdId))
			{
				DLogger.LogError(string.Format(
					"Ads: ad with id {0} is already registered.", videoAd.AdId));
				return;
			}

			VideoAdInfo info = new VideoAdInfo(videoAd, priority);
			videoAdsDictionary.Add(videoAd.AdId, info);

			// Subscriptions are made before Initialize, so a preload reported during
			// initialization is not missed.
			videoAd.OnVideoAdPreloaded += onVideoPreloaded;
			videoAd.OnVideoFullyWatched += onVideoFullyWatched;
			videoAd.OnVideoPlayed += onVideoPlayed;
			videoAd.OnVideoStopped += onVideoStopped;
			videoAd.Initialize();
		}

		/// <summary>
		/// Unknown ids are ignored. OnNoAvailableVideo fires whenever the list is empty after
		/// removal, even if it was already empty.
		/// </summary>
		public void UnRegisterVideoAd(string videoAdId)
		{
			if(!videoAdsDictionary.ContainsKey(videoAdId))
				return;

			VideoAdInfo info = videoAdsDictionary[videoAdId];
			videoAdsDictionary.Remove(videoAdId);
			availableVideos.Remove(info);

			if(availableVideos.Count == 0)
				OnNoAvailableVideo();

			info.videoAd.OnVideoAdPreloaded -= onVideoPreloaded;
			info.videoAd.OnVideoFullyWatched -= onVideoFullyWatched;
			info.videoAd.OnVideoPlayed -= onVideoPlayed;
			info.videoAd.OnVideoStopped -= onVideoStopped;
			info.videoAd.Deinitialize();
		}

		public void UpdatePriority(string videoAdId, int newPriority)
		{
			if(!videoAdsDictionary.ContainsKey(videoAdId))
			{
				DLogger.Log("AdsVideo: Can't change priority of videoAd with id " +
				             videoAdId + " because it is not yet registered.");
				return;
			}

			VideoAdInfo info = videoAdsDictionary[videoAdId];
			// An unchanged priority skips the re-sort.
			if(info.priority == newPriority)
				return;

			info.priority = newPriority;
			// Only the available list is re-sorted, because the dictionary has no order. Example:
			// with available priorities [1, 3], changing the 3 to 0 gives [0, 1], so that provider
			// shows next. List.Sort is not stable, so equal priorities have no fixed order.
			availableVideos.Sort((VideoAdInfo first, VideoAdInfo next) => {
				return first.priority.CompareTo(next.priority);
			});
		}

		public void ShowVideo()
		{
			if(!HasAvailableVideoAd)
			{
				DLogger.Log("AdsVideo: No available video to show");
				return;
			}

			// The head of the list has the lowest priority number.
			VideoAdInfo availableVideo = availableVideos[0];
			availableVideo.videoAd.ShowVideo();
		}

		public void ShowVideo(string adId)
		{
			// Unlike ShowVideo(), this asks the provider itself whether it has a video preloaded.
			// It returns silently for ids that are not registered.
			if(!videoAdsDictionary.ContainsKey(adId))
				return;

			VideoAdInfo videoAdInfo = videoAdsDictionary[adId];

			if(!videoAdInfo.videoAd.HasPreloadedVideoAd)
			{
				DLogger.Log("AdsVideo: Ad with id " + adId + " has no available video");
				return;
			}

			videoAdInfo.videoAd.ShowVideo();
		}

		#endregion

		#region Internal callback functions

		private void onVideoPreloaded(string adId)
		{
			DLogger.Log("AdsVideo: onVideoPreloaded");
			// The dictionary indexer throws if adId was never registered.
			VideoAdInfo videoAdInfo = videoAdsDictionary[adId];
			availableVideos.Add(videoAdInfo);
			// Re-sorting after each add keeps the head of the list the lowest priority number.
			availableVideos.Sort((VideoAdInfo first, VideoAdInfo next) => {
				return first.priority.CompareTo(next.priority);
			});
			OnVideoAvailable(adId);
		}
		
		private void onVideoFullyWatched(string adId)
		{
			DLogger.Log("AdsVideo: onVideoFullyWatched");
			OnVideoFullyWatched(adId);
		}
		
		private void onVideoPlayed(string adId)
		{
			DLogger.Log("AdsVideo: onVideoPlayed");
			OnVideoPlayed(adId);
		}
		
		private void onVideoStopped(string adId)
		{
			DLogger.Log("AdsVideo: onVideoStopped");
			VideoAdInfo videoInfo = videoAdsDictionary[adId];
			// The provider leaves the available list until its next preload. OnNoAvailableVideo
			// fires before OnVideoStopped.
			availableVideos.Remove(videoInfo);

			if(availableVideos.Count == 0)
				OnNoAvailableVideo();

			OnVideoStopped(adId);
		}

		#endregion
	}
}
