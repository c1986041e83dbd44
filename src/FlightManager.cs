/*
 * Provides a persistent singleton that fetches flight data through a lazily created kaFlights
 * component and relays the result to two public delegates. Instance finds or creates the manager.
 * The first SyncFromServer call builds the fetcher, configures it from native app info for the
 * current platform, and subscribes the private handlers, which forward success data or an error
 * string to any subscribers.
 */
using UnityEngine;

using System.Collections.Generic;
using NativeRequestPlugin;

public class FlightManager : MonoBehaviour 
{
	#region Type Definitions
	/// <summary>
	/// The flight data maps each string key to a list of rows, each row being a string-to-string
	/// dictionary.
	/// </summary>
	public delegate void FlightDelegateSuccess( Dictionary<string, List<Dictionary<string, string>>> flightData );
	public delegate void FlightDelegateFailed( string errorDescription );
	#endregion

	#region Delegates
	public FlightDelegateSuccess OnSuccesfullyDownloadedFlightData;
	public FlightDelegateFailed OnFailDownloadingFlightData;
	#endregion

	#region Private Variables

	private static FlightManager instance;
	private kaFlights flightFetcher;
	/// <summary>
	/// Used as the fetcher version only when running in the macOS editor.
	/// </summary>
	public static string version = "1.0.12";
	#endregion

	#region Public Properties

	/// <summary>
	/// Reuses a FlightManager already in the scene before creating a new GameObject to host one.
	/// </summary>
	public static FlightManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(FlightManager)) as FlightManager;
				if(instance == null)
				{
					GameObject flightManagerObject = new GameObject("FlightManager");
					instance = flightManagerObject.AddComponent<FlightManager>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// The component and its event subscriptions are created once, inside the null check, so
	/// handlers are not attached twice.
	/// </summary>
	private kaFlights FlightFetcher
	{
		get
		{
			DLogger.LogError("FlightFetcher: " + (flightFetcher == null));
			if(flightFetcher == null)
			{	
				flightFetcher = gameObject.AddComponent<kaFlights>();
				flightFetcher.appName = "com.elvarix.savethecave";

					DLogger.LogError("FlightFetcher: " +  DeviceRecognizer.IsPlatformIOS() + " " 
						+ DeviceRecognizer.IsPlatformAndroid());
				// On iOS and Android the udid, version and build configuration come from native
				// helpers; a "debug" build selects the Test flight, and anything else selects
				// Live.
				if(DeviceRecognizer.IsPlatformIOS())
				{
					flightFetcher.udid = NativeInterface.CallNativeMethod<string>(this, "AppInfo", "udid");
					flightFetcher.version = NativeInterface.CallNativeMethod<string>(this, "AppInfo", "bundleVersion");
					string buildConfiguration = NativeInterface.CallNativeMethod<string>(this, "AppInfo", "buildConfiguration");

					if(buildConfiguration.Equals("debug"))
					{
						flightFetcher.flight = kaFlights.kaFlightType.Test;
					} else
					{
						flightFetcher.flight = kaFlights.kaFlightType.Live;
					}
				}
				else if(DeviceRecognizer.IsPlatformAndroid())
				{
					flightFetcher.udid = NativeInterface.CallNativeMethod<string>(this, "AppInfoHelper", "udid");
					flightFetcher.version = NativeInterface.CallNativeMethod<string>(this, "AppInfoHelper", "bundleVersion");
					string buildConfiguration = NativeInterface.CallNativeMethod<string>(this, "AppInfoHelper", "buildConfiguration");

					DLogger.LogError("FlightManager: " + buildConfiguration);

					if(buildConfiguration.Equals("debug"))
					{
						flightFetcher.flight = kaFlights.kaFlightType.Test;
					} else
					{
						flightFetcher.flight = kaFlights.kaFlightType.Live;
					}
				}
				else if(Application.platform == RuntimePlatform.OSXEditor){
					flightFetcher.udid = "1BC301AC-DB49-495B-AC21-D06094DE0424";
					flightFetcher.version = version;
					flightFetcher.flight = kaFlights.kaFlightType.Test;
				}
				
				flightFetcher.OnFlightDownloadSucceeded += OnDownloadingFlightSucceeded;
				flightFetcher.OnFlightDownloadFailed += OnDownloadingFlightFailed;
			}

			return flightFetcher;
		}
	}

	#endregion

	void Awake()
	{
		// Keeps the manager, and with it the attached fetcher, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	#region Public Methods

	public void SyncFromServer()
	{
		FlightFetcher.RequestFlight();
	}

	#endregion

	#region Private Methods

	private void OnDownloadingFlightSucceeded(Dictionary<string, List<Dictionary<string, string>>> flightData)
	{
		DLogger.LogError("OnDownloadingFlightSucceeded: " + (flightData == null));
		// The null check avoids a NullReferenceException when nothing has subscribed.
		if( OnSuccesfullyDownloadedFlightData != null )
			OnSuccesfullyDownloadedFlightData(flightData);
	}

	private void OnDownloadingFlightFailed(string errorMessage)
	{
		if( OnFailDownloadingFlightData != null )
			OnFailDownloadingFlightData(errorMessage);
	}

	#endregion
}
