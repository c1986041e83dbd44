/*
 * Supplies the string keys that MetricsManager's builders put into event dictionaries; the fields
 * are static and writable, so reassigning one changes the keys of every dictionary built
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetricsParameter : MonoBehaviour
{
	/// <summary>
	/// Dictionary key strings for metrics
	/// </summary>
	
	//Device info
	public static string DEVICE = "device";
	public static string IOS = "ios";
	public static string DATE = "date";
	public static string TIME = "time";
	
	//Game info
	public static string UNIQUE_ID = "uniqueid";
	public static string VERSION = "version";
	public static string FLIGHT = "flight";
	public static string CHEATER = "cheater";
	
	//General
	public static string TYPE = "type"; //generic type
	public static string SUB_TYPE = "sub_type"; //generic subtype
	
	//Game state
	public static string STAGE = "stage";
	public static string WAVE = "wave";
	
	//Currency
	public static string HARD_COIN_BALANCE = "hc_bal";
	public static string HARD_COIN_AMOUNT = "hc_amt";
	public static string SOFT_COIN_BALANCE = "sc_bal";
	public static string SOFT_COIN_AMOUNT = "sc_amt";
	
	//Food
	public static string FOOD = "food";
	
	//IAP
	public static string ID = "ID";
	public static string NAME = "NAME";
	public static string REWARD = "REWARD";
	public static string PRICE = "PRICE";
	/// <summary>
	/// Keys used by one builder must differ or Dictionary.Add throws; "TYPE" and "type" differ
	/// under the default case-sensitive comparer.
	/// </summary>
	public static string IAPTYPE = "TYPE";
}
