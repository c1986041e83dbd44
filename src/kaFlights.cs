/*
 * Downloads flight configuration from a server and passes the parsed result to callbacks.
 * RequestFlight builds a query string signed with an MD5-based hash and starts the Request
 * coroutine. That coroutine waits for a WWW download, checks the platform error code in the body
 * and then calls Parse. Parse checks the response with IsFlightValid and then builds a map from
 * data type to lists of key/value dictionaries. The result or the error text goes to
 * OnFlightDownloadSucceeded or OnFlightDownloadFailed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TouchScript;
using Debug = UnityEngine.Debug;

public class kaFlights : MonoBehaviour
{
    public enum kaFlightType
    {
        Test,
        Live
    }

    public string appName;
    public string udid;
    public string version;
    /// <summary>
    /// Chooses test or live config; its lowercase string goes into both the hash and the query.
    /// </summary>
    public kaFlightType flight;

    /// <summary>
    /// Receives a map from each data type, plus "GameConfig" for flight lines, to lists of parsed
    /// dictionaries.
    /// </summary>
    public Action<Dictionary<string, List<Dictionary<string, string>>>> OnFlightDownloadSucceeded;
    public Action<string> OnFlightDownloadFailed;


    public string apiUrl = "http://www.elvarixservers.example/elvarixFlights/getData.php";

    //private
    private int flightNumber;
    private bool requestOnProgress;
    private bool hasPendingRequest;


    public void RequestFlight()
    {
        if (requestOnProgress)
        {
            //request is already in progress, remember to call on next frame
            hasPendingRequest = true;
            return;
        }

        // The hash input joins these values in this fixed order with no separators. GetHash then
        // prefixes the lowercase MD5 of udid and hashes again, so reordering them changes the
        // hash.
        var stringToHash =
            new string[] {appName, GetFlightTypeString(flight), udid, version};

        var hashString = kaServerUtils.GetHash(stringToHash, udid);
        // Every field, including the hash, goes into the URL query of a plain WWW fetch.
        var postString = string.Format("{0}?appName={1}&udid={2}&version={3}&flight={4}&hash={5}", apiUrl, appName, udid,
            version, GetFlightTypeString(flight), hashString);

        StartCoroutine(Request(postString));
    }

    IEnumerator Request(string postString)
    {
        DLogger.LogError("Request: " + postString);
        var request = new WWW(postString);
        // Yielding the WWW suspends the coroutine until the download ends; error stays null on
        // success.
        yield return request;

        Dictionary<string, List<Dictionary<string, string>>> flightData = null;

        if (request.error == null)
        {
            // A response that downloads fine can still carry a platform error code in its body, so
            // that code is checked before parsing.
            KaPlatformErrorCode.ErrorCode errorCode = KaPlatformErrorCode.GetErrorCode(request.text);
            DLogger.LogError("Request: " + (errorCode == KaPlatformErrorCode.ErrorCode.NoError));
            if (errorCode == KaPlatformErrorCode.ErrorCode.NoError)
            {
                DLogger.LogError("Parsing config data... " + request.text);
                flightData = Parse(request.text);
                // Parse returns null for empty text or when IsFlightValid rejects it, and both
                // cases are reported as a parse failure.
                if (flightData != null)
                {
                    if (OnFlightDownloadSucceeded != null)
                        OnFlightDownloadSucceeded(flightData);
                }
                else
                {
                    DLogger.Log("Error parsing flight data");
                    if (OnFlightDownloadFailed != null)
                        OnFlightDownloadFailed("Error parsing flight data.");
                }
            }
            else
            {
                DLogger.Log("Error fetching flight data.");
                if (OnFlightDownloadFailed != null)
                    OnFlightDownloadFailed(errorCode.ToString());
            }
        }
        else
        {
            DLogger.Log("Error fetching flight data.");
            if (OnFlightDownloadFailed != null)
               OnFlightDownloadFailed(request.error);
        }
    }

    Dictionary<string, List<Dictionary<string, string>>> Parse(string flightString)
    {
        if (string.IsNullOrEmpty(flightString))
            return null;

        if (! IsFlightValid(flightString))
            return null;

        Dictionary<string, List<Dictionary<string, string>>> resultDictionary =
            new Dictionary<string, List<Dictionary<string, string>>>();

        string[] lines = flightString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var item in lines)
        {
            // Data lines need exactly three ";;;" fields. For example,
            // "dataType=Items;;;dataValue=a=1;b=2;;;x" gives key "Items" with {a:1, b:2}. A line
            // that splits into any other count is skipped.
            if (item.Contains("dataType") && item.Contains("dataValue"))
            {
                string[] arr = item.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries);

                if (arr.Length == 3)
                {
                    string key = KeyValueFromDelimitedString(arr[0], "=").Value;
                    Dictionary<string, string> value = DictionaryFromDataValueString(arr[1], ";");

                    // The list is created before the value is checked, so a data type can appear
                    // with zero entries.
                    if (!resultDictionary.ContainsKey(key))
                        resultDictionary[key] = new List<Dictionary<string, string>>();

                    if (value != null && value.Keys.Count > 0)
                        resultDictionary[key].Add(value);
                }
            }
            else if(item.Contains("flight"))
            {
                // Other lines containing "flight" each add {flightVersion: text between the first
                // and second "="} to GameConfig. For example, "flight=7;;;" adds {flightVersion:
                // "7"}.
                string key = "GameConfig";

                if (!resultDictionary.ContainsKey(key))
                    resultDictionary[key] = new List<Dictionary<string, string>>();

                List<Dictionary<string, string>> flightList = resultDictionary[key];

                string[] arr = item.Split(new string[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries);
                string[] flightStringValues = arr[0].Split(new string[] { "=" }, StringSplitOptions.None);

                Dictionary<string, string> value = new Dictionary<string, string>();

                if(flightStringValues.Length > 1)
                {
                    value.Add("flightVersion", flightStringValues[1]);
                    flightList.Add(value);
                }
            }
        }
        return resultDictionary;
    }

    /// <summary>
    /// A response passes only if no "status" line holds a value other than "ok" and at least two
    /// "flight" lines exist whose first two numbers match. That number is stored in flightNumber.
    /// For example, "status=ok", "flight=3", "flight=3" passes with 3, while "flight=3", "flight=4"
    /// fails.
    /// </summary>
    bool IsFlightValid(string flightString)
    {
        List<int> flights = new List<int>();

        string[] lines = flightString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var item in lines)
        {
            //skip if this is dict data
            if(item.Contains("dataType") || item.Contains("dataValue"))
                continue;

            {
                // Removing ";;;" lets "flight=3;;;" split into exactly two parts; a line with any
                // other "=" count is ignored.
                string item2 = item.Replace(";;;", string.Empty);
                string[] header = item2.Split('=');
                if (header.Length == 2)
                {
                    string tag = header[0];
                    string value = header[1];

                    if (tag.Equals("status"))
                    {
                        if (!value.Equals("ok"))
                            return false;
                    }
                    else if (tag.Equals("flight"))
                    {
                        // int.Parse throws FormatException on a non-numeric value, and this method
                        // does not catch it.
                        flights.Add(int.Parse(value));
                    }
                }
            }
        }

        // Only the first two flight values are compared; any later ones are not checked.
        if (flights.Count < 2)
            return false;

        if (!flights[0].Equals(flights[1]))
            return false;

        flightNumber = flights[0];

        return true;
    }

    /// <summary>
    /// Returns null unless "dataValue=" appears. Its first occurrence is removed and the rest is
    /// split on the delimiter into key=value pairs. Pairs that are not exactly two parts are
    /// dropped, and a repeated key keeps its last value.
    /// </summary>
    Dictionary<string, string> DictionaryFromDataValueString(string dataValue, string delimiter)
    {
        if(dataValue.Contains("dataValue="))
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            string trimmed = dataValue.Remove(dataValue.IndexOf("dataValue="), "dataValue=".Length);

            // In the ConfigKey/ConfigValue form, only the first two fields are used;
            // "ConfigKey=speed;ConfigValue=5" yields {speed: "5"}.
            if (trimmed.Contains("ConfigKey") && trimmed.Contains("ConfigValue"))
            {
                string[] split = trimmed.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

                string key = KeyValueFromDelimitedString(split[0], "=").Value;
                string value = KeyValueFromDelimitedString(split[1], "=").Value;

                // An empty key yields an empty dictionary, which Parse then does not add.
                if (!string.IsNullOrEmpty(key))
                    result[key] = value;

                return result;
            }
            else
            {
                string[] splittedDict = trimmed.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var item in splittedDict)
                {
                    KeyValuePair<string, string> pair = KeyValueFromDelimitedString(item, "=");

                    if (!string.IsNullOrEmpty(pair.Key))
                        result[pair.Key] = pair.Value;

                }
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Empty parts are removed, and the pair is returned only when exactly two parts remain. So
    /// "a=b" gives (a, b), while "a=b=c" or "a=" gives two empty strings.
    /// </summary>
    KeyValuePair<string, string> KeyValueFromDelimitedString(string categoryString, string delimiter)
    {
        string[] categorySplit = categoryString.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

        if (categorySplit.Length == 2)
        {
            KeyValuePair<string, string> result = new KeyValuePair<string, string>(categorySplit[0], categorySplit[1]);
            return result;
        }

        return new KeyValuePair<string, string>(string.Empty, string.Empty);
    }

    /// <summary>
    /// Any enum value outside the two cases falls back to "live".
    /// </summary>
    string GetFlightTypeString(kaFlightType mode)
    {
        switch (mode)
        {
            case kaFlightType.Live:
                return "live";
            case kaFlightType.Test:
                return "test";
        }

        return "live";
    }
}
