/*
 * PlayerPrefs with a check value. Each value stays in PlayerPrefs under its own key, and a hash of
 * the key, the value and the keys set by GameSettings.SetKeys is saved beside it. A value whose
 * check does not match reads as absent.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptedPlayerPrefs
{
	public static string[] keys;

	static string CheckKey(string key)
	{
		return key + "_check";
	}

	static string Check(string key, string value)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key + "|" + value + "|" + string.Join("|", keys)));
		return System.Convert.ToHexString(hash);
	}

	public static bool HasKey(string key)
	{
		if (!PlayerPrefs.HasKey(key) || !PlayerPrefs.HasKey(CheckKey(key)))
			return false;
		string check = PlayerPrefs.GetString(CheckKey(key));
		return check == Check(key, "i" + PlayerPrefs.GetInt(key)) || check == Check(key, "s" + PlayerPrefs.GetString(key));
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(CheckKey(key), Check(key, "i" + value));
	}

	public static int GetInt(string key)
	{
		if (!HasKey(key))
			return 0;
		return PlayerPrefs.GetInt(key);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(CheckKey(key), Check(key, "s" + value));
	}

	public static string GetString(string key)
	{
		if (!HasKey(key))
			return string.Empty;
		return PlayerPrefs.GetString(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(CheckKey(key));
	}
}
