/*
 * Sends credit-redemption requests to a native RedeemCreditsHelper through NativeInterface. The
 * native side reports credits back through DidReceiveCredits, and only "Hard" credits are added to
 * the flower currency.
 */
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine;

public class RedeemCredits : MonoBehaviour {

	void Awake () {
		NativeInterface.AddNativeCallListener<Dictionary<string, object>>(this, "DidReceiveCredits", DidReceiveCredits);
	}

	public void AddCredits (int amount, CreditType type) {
		Dictionary<string, string> pars = new Dictionary<string, string>();

		// Both values cross to native code as strings: an amount of 50 becomes "50", and the type
		// is sent by its enum name.
		string number = amount + "";

		string creditType = type.ToString();

		pars.Add("creditType", creditType);
		pars.Add("credits", number);

		NativeInterface.CallNativeMethod(this, "RedeemCreditsHelper", "addCredits:", new object[] {pars});
	}

	public void Check () {
		NativeInterface.CallNativeMethod(this, "RedeemCreditsHelper", "check");
	}

	void DidReceiveCredits (Dictionary<string, object> parameters) {
		string creditType = parameters["creditType"] as string;
		// int.Parse throws unless "credits" holds a numeric string.
		int credits = int.Parse(parameters["credits"] as string);

		if (creditType.Equals("Hard")) {
			StoreInventory.GiveItem(IAPManager.FLOWER_CURRENCY_ID, credits);
		}
	}
}
