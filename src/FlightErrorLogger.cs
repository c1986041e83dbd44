/*
 * Builds a readable message from an error dictionary, logs it, and in debug builds also shows it
 * in a popup instantiated from a cached Resources prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlightErrorLogger : Singleton<FlightErrorLogger>{
	GameObject flightErrorPopupPrefab;
	GameObject flightErrorPopupInstance;
	
	protected FlightErrorLogger() {
	}
	
	public void LogError(Dictionary<string, string> errorData) {
		// The "table", "line" and "exception" keys must be present, or the indexer throws
		// KeyNotFoundException.
		string message = "table: " + errorData["table"] + "\nline: " + errorData["line"] + "\n";
		if (errorData.ContainsKey("description")) {
			message += "\n" + errorData["description"];
		}

		// For an exception text "a:b:c:d" the field is "b" and the exception is "d"; with fewer
		// than four parts both are left out.
		string[] exceptionLines = errorData["exception"].Split(':');
		if (exceptionLines.Length >= 4) {
			string field = exceptionLines[1];
			string exception = exceptionLines[3];

			message += "field: " + field + "\nexception: " + exception;

		}

		ErrorLog.Log ("Flight Error", message);

		if (DLogger.isDebugBuild) {
			if (flightErrorPopupPrefab == null) {
				flightErrorPopupPrefab = Resources.Load("FlightErrorPopup") as GameObject;
			}
			flightErrorPopupInstance = GameObject.Instantiate(flightErrorPopupPrefab) as GameObject;
			FlightErrorPopup errorPopup = flightErrorPopupInstance.GetComponent<FlightErrorPopup>();
			errorPopup.ErrorMessage = message;
		}
	}
}
