/*
 * Receives ad events from the AppLovin plugin as plain strings and passes each one on as a static
 * delegate that any code can subscribe to. Awake keeps the first instance alive across scene loads
 * and registers it with AppLovin. Any later duplicate destroys its own GameObject. Each incoming
 * name is matched in onAppLovinEventReceived, which invokes the delegate for that event.
 */
using System;
namespace Ads
{
	public class AdsAppLovinEvents : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance to run Awake. Every later instance sees it non-null and
		/// removes itself, so only one listener exists.
		/// </summary>
		private static AdsAppLovinEvents instance;
		/// <summary>
		/// Each event starts as an empty delegate, so firing it with no subscribers does nothing
		/// instead of throwing.
		/// </summary>
		public static Action OnLoadedInter = delegate {};
		public static Action OnLoadedRewarded = delegate {};
		public static Action OnLoadInterFailed = delegate {};
		public static Action OnLoadRewardedFailed = delegate {};
		public static Action OnDisplayedInter = delegate {};
		public static Action OnDisplayedRewarded = delegate {};
		public static Action OnClicked = delegate {};
		public static Action OnHiddenInter = delegate {};
		public static Action OnHiddenRewarded = delegate {};
		public static Action OnVideoBegan = delegate {};
		public static Action OnVideoStopped = delegate {};
		public static Action OnRewardApproved = delegate {};
		public static Action OnRewardRejected = delegate {};
		public static Action OnRewardTimeout = delegate {};
		public static Action OnUserClosedEarly = delegate {};
		public static Action<double, string> OnRewardInfoApproved = delegate {};
			
		void Awake ()
		{ 
			if (instance == null) {
				instance = this;
				DontDestroyOnLoad (gameObject); 
				Initialize ();
			} else {
				Destroy (gameObject); 
			}
		}
		
		private void Initialize ()
		{
			// Runs only from the surviving instance, so the listener name is registered with the
			// plugin once.
			AppLovin.SetUnityAdListener ("AdsApplovinEvents");
		}
		
		/// <summary>
		/// Inside this class, fields typed Action use this nested delegate. Action&lt;double,
		/// string&gt; has a different type-parameter count, so it still resolves to the generic
		/// System.Action.
		/// </summary>
		public delegate void Action ();
		
		/// <summary>
		/// Names are matched exactly, and unknown names are ignored. The reward-info event carries
		/// data, "REWARDAPPROVEDINFO|5|coins" gives (5.0, "coins"), so it is matched by Contains
		/// and checked last. double.Parse uses the invariant culture.
		/// </summary>
		private void onAppLovinEventReceived (string eventName)
		{
			DLogger.Log ("onAppLovinEventReceived: " + eventName);
			if (eventName.Equals ("LOADEDINTER")) {
				OnLoadedInter ();
			} else if (eventName.Equals ("LOADEDREWARDED")) {
				OnLoadedRewarded ();
			} else if (eventName.Equals ("LOADINTERFAILED")) {
				OnLoadInterFailed ();
			} else if (eventName.Equals ("LOADREWARDEDFAILED")) {
				OnLoadRewardedFailed ();
			} else if (eventName.Equals ("DISPLAYEDINTER")) {
				OnDisplayedInter ();
			} else if (eventName.Equals ("DISPLAYEDREWARDED")) {
				OnDisplayedRewarded ();
			} else if (eventName.Equals ("CLICKED")) {
				OnClicked ();
			} else if (eventName.Equals ("HIDDENINTER")) {
				OnHiddenInter ();
			} else if (eventName.Equals ("HIDDENREWARDED")) {
				OnHiddenRewarded ();
			} else if (eventName.Equals ("VIDEOBEGAN")) {
				OnVideoBegan ();
			} else if (eventName.Equals ("VIDEOSTOPPED")) {
				OnVideoStopped ();
			} else if (eventName.Equals ("REWARDAPPROVED")) {
				OnRewardApproved ();
			} else if (eventName.Equals ("REWARDREJECTED")) {
				OnRewardRejected ();
			} else if (eventName.Equals ("REWARDTIMEOUT")) {
				OnRewardTimeout ();
			} else if (eventName.Equals ("USERCLOSEDEARLY")) {
				OnUserClosedEarly ();
			} else if (eventName.Contains ("REWARDAPPROVEDINFO")) {
				char separator = '|';
				// For the input in the summary, elems is ["REWARDAPPROVEDINFO", "5", "coins"]. A
				// name with fewer than three parts throws at the indexing below.
				string[] elems = eventName.Split (separator);
				double amount = double.Parse (elems [1], System.Globalization.CultureInfo.InvariantCulture);
				string type = elems [2];
				OnRewardInfoApproved (amount, type);
			}
		}
	}
}
