// Stand-in for MD5Core (a managed MD5): hashes the UTF-8 text with System.Security.Cryptography.MD5, upper-case hex as MD5Core gives.
using System;
using System.Security.Cryptography;
using System.Text;

public static class MD5Core
{
	public static string GetHashString(string input)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
	}
}
