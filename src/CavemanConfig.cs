/*
 * Loads the game's XML configuration at startup from a cached file in the persistent data folder,
 * falling back to the copy bundled in Resources, and replaces it with server flight data on
 * request. SyncFromServer hooks the download callbacks. A successful download is only stored by
 * UpdateConfig and is handled in the next FixedUpdate, where StartUpdateConfig parses it, writes
 * it back to the cache file and raises OnConfigUpdated. CavemanConfigXML.CurrentGameConfig holds
 * the parsed result, and ConfigXml mirrors it after each load.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;

// CavemanConfig uses the structure in CavemanConfigXML
public class CavemanConfig : MonoBehaviour
{	
	public CavemanConfigXML ConfigXml;
	
    public Action<CavemanConfigXML> OnConfigUpdated;

    private string GameConfigFilePath;
    private const string androidPersistentDataPath = "data/data/com.elvarix.savethecave/files/";

    private string GameConfigFileName = "CavemanGameConfig.xml";
    

	void Start()
	{
		
	}
	
	void Awake()
	{
		
        // The path is set before LoadData because LoadData reads from it.
        if (Application.platform == RuntimePlatform.Android)
        {
            GameConfigFilePath = androidPersistentDataPath;
        }
        else
        {
            GameConfigFilePath = Application.persistentDataPath + "/";
        }
        LoadData();
	}
	
	void Update()
	{
	}

    /// <summary>
    /// UpdateConfig sets this flag and FixedUpdate clears it, so parsing, saving and the listeners
    /// run inside FixedUpdate rather than inside the download callback.
    /// </summary>
    private Boolean hasNewFlightData = false;
    Dictionary<string, List<Dictionary<string, string>>> newFlightData;

    void FixedUpdate()
    {
        if (hasNewFlightData)
        {
            hasNewFlightData = false;
            StartUpdateConfig(newFlightData);
        }
    }

	void LoadData()
	{
        DLogger.LogError("LoadData");
        string
            xml = null;
        try
        {
            // On a version mismatch the cached file is deleted, so the read below fails and the
            // catch loads the bundled Resources copy instead.
            var v = VersionMismatch.IsVersionMismatch();

            DLogger.LogError("MISMATCH CHECK: " + v);
            if (v)
            {
                System.IO.File.Delete(GameConfigFilePath + GameConfigFileName);
            }

            DLogger.LogError("readerPath: "+GameConfigFilePath + GameConfigFileName);
            using (StreamReader reader = new StreamReader(GameConfigFilePath+GameConfigFileName))
            {
                xml = reader.ReadToEnd();
            }
        }
        catch
        {
            DLogger.LogError("catch");
            // An exception from the delete or the read lands here with xml still null, so the
            // bundled TextAsset named CavemanGameConfig is used.
            if (xml == null)
            {
                var txt = (TextAsset)Resources.Load ("CavemanGameConfig");
                xml = txt.text;
            }
        }
        
        CavemanConfigXML.LoadFromXml(xml);
        ConfigXml = CavemanConfigXML.CurrentGameConfig;
	}

    /// <summary>
    /// Maps "1" to Pebbles and "2" to Flowers; any other id also gives Pebbles, and a null id
    /// throws NullReferenceException.
    /// </summary>
    public static CurrencyType GetCurrencyType(String currencyId)
    {
        if (currencyId.Equals("1"))
        {
            return CurrencyType.Pebbles;
        }
        if (currencyId.Equals("2"))
        {
            return CurrencyType.Flowers;
        }
        return CurrencyType.Pebbles;
    }

	public void SyncFromServer()
	{
        DLogger.LogError("SyncFromServer");
		FlightManager.Instance.OnSuccesfullyDownloadedFlightData += OnFlightDataDownloaded;
		FlightManager.Instance.OnFailDownloadingFlightData += OnFlightDataFailedToDownload;
		
		FlightManager.Instance.SyncFromServer();
	}

	void OnFlightDataDownloaded(Dictionary<string, List<Dictionary<string, string>>> flightData)
	{
        
        DLogger.LogError("OnFlightDataDownloaded: "+(flightData==null));
        UpdateConfig(flightData);
	}

	void OnFlightDataFailedToDownload(string errorDescription)
	{
		CavemanConfigXML.ShowLoadFromServerError(errorDescription);
	}

    public void UpdateConfig(Dictionary<string, List<Dictionary<string, string>>> flightData1)
    {
        DLogger.LogError ("UpdateConfig: " + (flightData1 == null));
        this.newFlightData = flightData1;
        this.hasNewFlightData = true;
    }
    
    void StartUpdateConfig(Dictionary<string, List<Dictionary<string, string>>> flightData)
    {
		DLogger.LogError("Succesfully downloaded from server: " + (flightData == null));
        // Only a successful parse updates the cache file, ConfigXml and the listeners; on failure
        // the previous config stays in use.
        if (CavemanConfigXML.LoadFromServerData(flightData))
        {
            DLogger.LogError(GameConfigFilePath);
            CavemanConfigXML.CurrentGameConfig.SaveXmlToFilePath(GameConfigFilePath);
            ConfigXml = CavemanConfigXML.CurrentGameConfig;
            if (OnConfigUpdated != null)
            {
                OnConfigUpdated(this.ConfigXml);
            }
			DLogger.LogError("Downloaded data successfully parsed");
		}
		else
		{
			DLogger.LogError("Failed parsing downloaded data");
		}
    }
}
