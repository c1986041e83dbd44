/*
 * A button asks NativeInterface for an offline config and converts each entry into a list of
 * string-to-string tables. The object's active state is set from the show field at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class OfflineTuningController : MonoBehaviour {

    public Boolean show;

	// Use this for initialization
	void Start () {
	
		tk2dUIItem getOfflineConfigButton = (tk2dUIItem)base.GetComponent("tk2dUIItem");
		getOfflineConfigButton.OnClick += ButtonSelected;

        // The handler is attached before SetActive(show) runs, so it stays in place if a hidden
        // object is activated later.
        gameObject.SetActive(show);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	void ButtonSelected ()
	{
        var config = NativeInterface.CallNativeMethod<Dictionary<string, object>>(this, "OfflineTuningInterface", "getOfflineConfig");
        
        // A null result means there is no config, and the click does nothing.
        if (config == null){
            return;
        }
        
        var offlineData = new Dictionary<string, List<Dictionary<string, string>>>();
        
        foreach (var key in config.Keys){
            // Each config value is expected to be a list of dictionaries, which Convert turns into
            // string tables.
            var values = config[key] as List<object>;
            var p = Convert(values);
            offlineData.Add(key, p);
        }

	}

    List<Dictionary<string, string>> Convert(IEnumerable Values){
        
        var newDictionaryObject = new List<Dictionary<string, string>>();
        
        foreach (var Variables in Values){
            
            var _tmpVar = Variables as Dictionary<string, object>;
            
            var newVarsObject = new Dictionary<string, string>();
            
            foreach (var key in _tmpVar.Keys){
                // The as string cast yields null for any value that is not a string, so such a key
                // is kept with a null value.
                var value = _tmpVar[key] as string;
                newVarsObject.Add(key, value);
            }
            
            newDictionaryObject.Add(newVarsObject);
        }
        
        return newDictionaryObject;
    }

}
