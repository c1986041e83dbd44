using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;


public class kaServerUtils
{
    /**
     * Generates an Md5 hash based on the supplied parameters
     * @param parameters: the parameters that will used in hash
     * @param keyId: The key that will be the first part of the hash. 
     * @return hash string that will have the following format: md5(md5(key)+ sorted_Alphabeticaly(values of parameters))
     */
    public static string GenerateHash(Dictionary<string, string> parameters, string keyId)
    {
        List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();
        foreach (string key in parameters.Keys)
        {
            keys.Add(new KeyValuePair<string, string>(key, parameters [key]));
        }

        // Sorted by key, but only the values are concatenated. CompareTo uses the current
        // culture's ordering.
        keys.Sort(delegate(KeyValuePair<string, string> firstPair,
                           KeyValuePair<string, string> nextPair) {                    
                return firstPair.Key.CompareTo(nextPair.Key);
            }
        );

        string sortedParams = string.Empty;
        foreach (KeyValuePair<string, string> kpv in keys)
        {
            sortedParams += kpv.Value;
        }

        // parameters must contain keyId, or the indexer throws KeyNotFoundException. The key's
        // value is also among the sorted values.
        string md5Key = GenerateMD5(parameters [keyId]);
        string hashInput = md5Key + sortedParams;
        string hashVal = GenerateMD5(hashInput);
        return hashVal;
    }

    /// <summary>
    /// Unlike GenerateHash, values are joined in the given order, not sorted, and both digests are
    /// lowercased. Example: key k with params [a, b] gives md5(md5(k) + "ab").
    /// </summary>
    public static string GetHash(string[] parameters, string key)
    {
        string sortedParams = string.Empty;
        foreach (string param in parameters)
        {
            sortedParams += param;
        }

        string keyEncrypted = MD5Core.GetHashString(key).ToLower();
        string hashInput = keyEncrypted + sortedParams;
        string hashVal = MD5Core.GetHashString(hashInput).ToLower();

        return hashVal;
    }

    public static string GenerateMD5(string input)
    {
        MD5 md5 = new MD5CryptoServiceProvider();

        if (md5 == null)
        {
            Debug.Log("MD5 null");
        }

        // ASCII encoding turns non-ASCII characters into '?' before hashing.
        byte[] data = Encoding.ASCII.GetBytes(input);     
        byte[] md5Data = md5.ComputeHash(data);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < md5Data.Length; i++)
            sb.Append(md5Data[i].ToString("X2"));

        return sb.ToString();
    }

    /**
     * @param parameters: Must contain a key keyId-> that values will be account password.
     * A "hash" key is added with the value of: md5(md5(key)+ sorted_Alphabeticaly(values of parameters))
     * @param keyId: The key that will be the first part of the hash and a query param for the request
     * @return A string with all the parameters in postString format p1=v1&p2=v2&p3=v3
     */
    public static string PostString(Dictionary<string, string> parameters, string keyId)
    {
        string newHashpassword = GenerateHash(parameters, keyId);

        // The hash is computed before "hash" is added, so it does not cover itself. This changes
        // the caller's dictionary.
        parameters ["hash"] = newHashpassword.ToLower();
        string param = string.Empty;
        foreach (string key in parameters.Keys)
        {
            if (param != string.Empty)
            {
                param += "&";
            }
            param += key + "=" + parameters [key];
        }

        return param;
    }
}
