/*
 * Builds an effect record from a string-keyed dictionary by parsing each entry into a typed public
 * field. Each field is read in its own try block, so a missing key or unparsable value rethrows
 * with the field's name prefixed to the original error text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
public class UnitEffect{
	
	
	public string Id;
	public int Level;
	public float AOE;
	public float Duration;
	public float Damage;
	public float Slow;
	public bool Stackable;
	public string[] EffectiveAgainst;
	public float SlowStack;
	/// <summary>
	/// Keys are read in declaration order, so the first failing field stops construction and later
	/// keys are never read.
	/// </summary>
	public UnitEffect (Dictionary<string, string> serverDictionary){
		try{
			this.Id=serverDictionary["Id"];
		}catch(System.Exception e){
			throw new System.Exception("Id: "+e);
		}
		try{
			this.Level=int.Parse(serverDictionary["Level"]);
		}catch(System.Exception e){
			throw new System.Exception("Level: "+e);
		}

		// Invariant culture means "0.5" reads as one half whatever the device locale.
		try{
			this.AOE=float.Parse(serverDictionary["AOE"], CultureInfo.InvariantCulture);
		}catch(System.Exception e){
			throw new System.Exception("AOE: "+e);
		}
		try{
			this.Duration=float.Parse(serverDictionary["Duration"], CultureInfo.InvariantCulture);
		}catch(System.Exception e){
			throw new System.Exception("Duration:  "+e);
		}
		try{
			this.Damage=float.Parse(serverDictionary["Damage"], CultureInfo.InvariantCulture);
		}catch(System.Exception e){
			throw new System.Exception("Damage: "+e);
		}
		try{
			this.Slow= float.Parse(serverDictionary["Slow"], CultureInfo.InvariantCulture);
		}catch(System.Exception e){
			throw new System.Exception("Slow: "+e);
		}
		try{
			// Any value other than exactly "1", such as "true", gives false.
			if(serverDictionary["Stackable"].Equals("1")){
				this.Stackable=true;
			}else{
				this.Stackable=false;
			}
		}catch(System.Exception e){
			throw new System.Exception("Stackable: "+e);
		}
		try{
			string[] strings;
			string tempString;
			tempString=serverDictionary["EffectiveAgainst"];
			// Splitting keeps empty entries and spaces: "a, b," yields "a", " b" and "".
			List<string> lstrings=tempString.Split(',').ToList();
			strings=lstrings.ToArray();
			this.EffectiveAgainst=strings;
		}catch(System.Exception e){
			throw new System.Exception("EffectiveAgainst: "+e);
		}
		try{
			this.SlowStack=float.Parse(serverDictionary["SlowStack"], CultureInfo.InvariantCulture);
		}catch(System.Exception e){
			throw new System.Exception("SlowStack: "+e);
		}
	}
	/// <summary>
	/// Leaves Id and EffectiveAgainst null and all numbers zero.
	/// </summary>
	public UnitEffect(){}
}
