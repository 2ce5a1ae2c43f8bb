using System;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are kept encrypted (Cryptor, with the secret key the first scene sets),
/// so the saved options cannot be read or changed in the prefs file by hand. A value that is
/// missing or does not decrypt reads as the default.
/// </summary>
public static class CryptedPlayerPref
{
	private static string s_strSecretKey = string.Empty;

	public static void SetSecretKey(string strSecretKey)
	{
		s_strSecretKey = strSecretKey;
	}

	public static bool HasKey(string strKey)
	{
		return PlayerPrefs.HasKey(strKey);
	}

	public static void SetInt(string strKey, int nValue)
	{
		PlayerPrefs.SetString(strKey, Convert.ToBase64String(Cryptor.Encode(nValue.ToString(), s_strSecretKey)));
	}

	public static int GetInt(string strKey, int nDefault = 0)
	{
		string strSaved = PlayerPrefs.GetString(strKey, string.Empty);
		if (string.IsNullOrEmpty(strSaved))
			return nDefault;

		int nValue;
		try
		{
			string strValue = Encoding.UTF8.GetString(Cryptor.Decode(strSaved, s_strSecretKey));
			if (int.TryParse(strValue, out nValue))
				return nValue;
		}
		catch (FormatException)
		{
		}
		catch (System.Security.Cryptography.CryptographicException)
		{
		}
		return nDefault;
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
