/*
 * Forwards app activation and analytics events to a native Facebook handler through
 * NativeInterface. Initialize passes the app id read from the game config. Start and pause
 * callbacks toggle activation, and a flag keeps repeated calls from reaching native code twice.
 * LogEvent and LogPurchase flatten a FacebookAppEventParameters value into a string dictionary
 * that holds only the fields that were set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each field has a sentinel default meaning "not set": empty string, NaN for valueToSum, 0 for
/// quantity and maxRatingValue, and -1 for the two flag fields.
/// </summary>
public struct FacebookAppEventParameters {
	public string name;
	public double valueToSum;
	public string contentType;
	public string contentId;
	public string currency;
	public int quantity;
	public string descriptionValue;
	public string gameLevel;
	public string registrationMethod;
	public string searchString;
	public int maxRatingValue;
	public int paymentInfoAvailable;
	public int success;

	/// <summary>
	/// Named optional arguments let callers set only what an event needs, for example new
	/// FacebookAppEventParameters(name: "x", valueToSum: 2.5), leaving every other field at its
	/// sentinel.
	/// </summary>
	public FacebookAppEventParameters(
		string name = "",
		double valueToSum = double.NaN, 
		string contentType	= "",
		string contentId = "",
		string currency = "",
		int	quantity = 0,
		string descriptionValue = "",
		string gameLevel = "",
		string registrationMethod = "",
		string searchString = "",
		int	maxRatingValue = 0,
		int	paymentInfoAvailable = -1,
		int	success = -1
	){
		this.name = name;
		this.valueToSum = valueToSum;
		this.contentType = contentType;
		this.contentId = contentId;
		this.currency = currency;
		this.quantity = quantity;
		this.descriptionValue = descriptionValue;
		this.gameLevel = gameLevel;
		this.registrationMethod = registrationMethod;
		this.searchString = searchString;
		this.maxRatingValue = maxRatingValue;
		this.paymentInfoAvailable = paymentInfoAvailable;
		this.success = success;
	}

}

public class FacebookAppEventsManager : MonoBehaviour {
	private string facebookAppId;
	/// <summary>
	/// Tracks the last activation state sent to native code, so that an activate without an
	/// intervening deactivate (or the reverse) is skipped.
	/// </summary>
	private bool activated;

	/// <summary>
	/// Reads the "facebookAppId" config key and hands it to the native initialize call.
	/// </summary>
	public void Initialize(CavemanConfigXML gameConfig) {
		facebookAppId = gameConfig.StringValueFromGameConfigKey ("facebookAppId");
		NativeInterface.CallNativeMethod(this, "FacebookAppEventHandler", "initialize", facebookAppId);
	}

	private void Start() {
		ActivateApp(true);
	}

	private void OnApplicationPause(bool pause) {
		ActivateApp(!pause);
	}

	/// <summary>
	/// True sends activateApp and false sends deactivateApp, each only when the flag shows a state
	/// change.
	/// </summary>
	private void ActivateApp(bool value) {
		if (value) {
			if (activated == true) {
				return;
			}

			NativeInterface.CallNativeMethod(this, "FacebookAppEventHandler", "activateApp");
			activated = true;
        } else {
			if (activated != true) {
				return;
			}
			NativeInterface.CallNativeMethod(this, "FacebookAppEventHandler", "deactivateApp");
			activated = false;
		}
	}

	public void LogEvent(FacebookAppEventParameters parameters) {
		Dictionary<string, string> parameterDictionary = ConvertToDictionary (parameters);
		NativeInterface.CallNativeMethod(this, "FacebookAppEventHandler", "logEvent", parameterDictionary);
	}

	public void LogPurchase(FacebookAppEventParameters parameters) {
		Dictionary<string, string> parameterDictionary = ConvertToDictionary (parameters);
		NativeInterface.CallNativeMethod(this, "FacebookAppEventHandler", "logPurchase", parameterDictionary);
	}

	/// <summary>
	/// Each field is added under its FacebookAppEvents key only when it differs from its sentinel,
	/// so unset fields never appear in the native call.
	/// </summary>
	private Dictionary<string, string> ConvertToDictionary(FacebookAppEventParameters parameters) {
		Dictionary<string, string> dictionary = new Dictionary<string, string> ();

		if (string.IsNullOrEmpty(parameters.name) == false) {
			dictionary.Add (FacebookAppEvents.EVENT_PARAM_CUSTOM_EVENT, parameters.name);
		}

		// NaN marks "no value", so 0.0 is still sent as a real value.
		if (double.IsNaN(parameters.valueToSum) == false) {
			dictionary.Add (FacebookAppEvents.EVENT_PARAM_VALUETOSUM, parameters.valueToSum.ToString());
		}

		if (string.IsNullOrEmpty(parameters.contentType) == false) {
			dictionary.Add (FacebookAppEvents.EVENT_PARAM_CONTENT_TYPE, parameters.contentType);
		}

		if (string.IsNullOrEmpty(parameters.contentId) == false) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_CONTENT_ID, parameters.contentId);
		}

		if (string.IsNullOrEmpty(parameters.currency) == false) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_CURRENCY, parameters.currency);
		}

		// A quantity of 0 is indistinguishable from unset and is omitted.
		if (parameters.quantity != 0) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_NUM_ITEMS, parameters.quantity.ToString());
		}

		if (string.IsNullOrEmpty(parameters.descriptionValue) == false) {
			dictionary.Add (FacebookAppEvents.EVENT_PARAM_DESCRIPTION, parameters.descriptionValue);
		}

		if (string.IsNullOrEmpty(parameters.gameLevel) == false) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_LEVEL, parameters.gameLevel);
		}

		if (string.IsNullOrEmpty(parameters.registrationMethod) == false) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_REGISTRATION_METHOD, parameters.registrationMethod);
		}

		if (string.IsNullOrEmpty(parameters.searchString) == false) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_SEARCH_STRING, parameters.searchString);
		}

		if (parameters.maxRatingValue != 0) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_MAX_RATING_VALUE, parameters.maxRatingValue.ToString());
		}
		
		// These flags are tri-state: -1 means unset, and only 0 or 1 is forwarded, so a value of 2
		// is dropped.
		if (parameters.paymentInfoAvailable == 1 || parameters.paymentInfoAvailable == 0) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_PAYMENT_INFO_AVAILABLE, parameters.paymentInfoAvailable.ToString());
		}

		if (parameters.success == 1 || parameters.success == 0) {
			dictionary.Add(FacebookAppEvents.EVENT_PARAM_SUCCESS, parameters.success.ToString());
		}

		return dictionary;
	}
}
