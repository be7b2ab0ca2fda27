/*
 * Stores values in PlayerPrefs under keys and passwords derived from the device and from a list of
 * random strings. Init first reduces the device identifier and graphics vendor id to two numbers,
 * Magic and MagicInv. The random strings are then either created and saved encrypted by
 * GenerateTrash or read back by LoadTrashKeys; both use Magic as the password, so Init must come
 * first. Magic and MagicInv then index that list to choose the PlayerPrefs keys and passwords for
 * the install key and the install date.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;


public static class CryptoPrefs 
{
	// magic numbers derived from the device id
	public static int Magic;
	public static int MagicInv;
	public static string InstallDateKey;
	public static string InstallDate;
	public static string MagicLine;

	public static bool IsInitialized = false;

	// store here all the random keys, randomly generated
	private static List<string> _trash = new List<string>();
	private static int _trashCount = 100;

	// first time generate all keys
	public static void Init()
	{
		// we have some important informations, device id, graphic id
	    string temporalUniqueKey = SystemInfo.deviceUniqueIdentifier.ToString() + SystemInfo.graphicsDeviceVendorID.ToString();

		int coreCount = 0;
		string calc = string.Empty;
		// go thru the unique key and collect all the nonzero num and let it store in magic
		for (int i = 0; i < temporalUniqueKey.Length; i++)
		{
			int num;
			// A character that is not a digit fails to parse and leaves num at 0, so it adds
			// nothing and is not counted.
			int.TryParse(temporalUniqueKey[i].ToString(), out num);
			if (num != 0)
			{
				coreCount++;
				calc += num.ToString();
			}
			Magic += num;
		}

		MagicLine = calc;

		// we have got magic number, store it into local variable
		int resultMagic = Magic / coreCount;

		var lastChar = 0;
		if (calc.Length > resultMagic)
		{
			lastChar = int.Parse(calc[resultMagic].ToString());
		}
		else
		{
			lastChar = int.Parse(calc[calc.Length-1].ToString());
		}

		// With digits 3,0,5,4,2,1: the sum is 15, the count is 5, calc is "35421" and resultMagic
		// is 3. calc[3] is 2, so Magic is 23 and MagicInv is 32. Both always fall within 11..99,
		// below the hundred list entries they index.
		Magic = lastChar * 10 + resultMagic;
		MagicInv = resultMagic * 10 + lastChar;


		IsInitialized = true;
	}
	
	// generate random key value system
	public static string GetValidKey(string item, string installKey)
	{
		// Digits 1 to 5 of installKey each pick one of the first ten list entries, so the list
		// must already be filled.
		string key = _trash[int.Parse(installKey[1].ToString())] + SystemInfo.deviceUniqueIdentifier.ToString() 
			+ _trash[int.Parse(installKey[2].ToString())]+ SystemInfo.deviceModel.ToString()
				+ _trash[int.Parse(installKey[3].ToString())] + SystemInfo.graphicsDeviceID.ToString() 
				 + _trash[int.Parse(installKey[4].ToString())] + item.GetHashCode().ToString() + _trash[int.Parse(installKey[5].ToString())];
		return key.GetHashCode().ToString();
	}
	
	// get random key
	public static string GetRandomKey()
	{
		using (var rd = new RijndaelManaged())
		{
			rd.GenerateKey();
			return Encoding.UTF8.GetString(rd.Key);
		}
	}

	public static void GenerateTrash()
	{
		for(int i = 0; i < _trashCount; i++)
		{
			using (var rd = new RijndaelManaged())
			{
				rd.GenerateKey();
				_trash.Add(Encoding.UTF8.GetString(rd.Key));
			}
			// Entry i is stored under the hash of "_trash" plus i. Its password is Magic's hash,
			// which for an int is Magic itself.
			PlayerPrefs.SetString(("_trash" + i.ToString()).GetHashCode().ToString(), Utilities.Encryption.AESEncryption.Encrypt(_trash[i], Magic.GetHashCode().ToString(), "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256));
		}
	}

	public static bool IsTrashGenerated()
	{
		for(int i = 0; i < _trashCount; i++)
		{
			// A single missing slot out of the hundred makes this false.
			if (!PlayerPrefs.HasKey(("_trash" + i.ToString()).GetHashCode().ToString()))
				return false;
		}
		return true;
	}

	public static void GenerateDateKey()
	{
		InstallDateKey = Mathf.Abs(DateTime.Now.GetHashCode()).ToString(); 
		// The install key goes under the entry at Magic, with the entry at MagicInv as its
		// password. The date below swaps these two roles.
		PlayerPrefs.SetString(_trash[Magic], Utilities.Encryption.AESEncryption.Encrypt(InstallDateKey, _trash[MagicInv], "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256));

		InstallDate = DateTime.Now.ToString();
		PlayerPrefs.SetString(_trash[MagicInv], Utilities.Encryption.AESEncryption.Encrypt(InstallDate, _trash[Magic], "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256));
	}

	public static bool IsDateKeyGenerated()
	{
		if (PlayerPrefs.HasKey(_trash[Magic]) && PlayerPrefs.HasKey(_trash[MagicInv]))
			return true;
		return false;
	}

	public static void LoadTrashKeys()
	{
		for(int i=0; i < _trashCount; i++)
		{
			_trash.Add(Utilities.Encryption.AESEncryption.Decrypt(PlayerPrefs.GetString(("_trash" + i.ToString()).GetHashCode().ToString(),"12356sgsdfh345235"), Magic.GetHashCode().ToString(), "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256));
		}
	}

	public static void LoadDateKeys()
	{
		// Uses the same key and password pairing that GenerateDateKey wrote with, so Init and
		// LoadTrashKeys must run first.
		InstallDateKey = Utilities.Encryption.AESEncryption.Decrypt(PlayerPrefs.GetString(_trash[Magic],"wrgawgasgretrqwtrb"), _trash[MagicInv], "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256);
		InstallDate = Utilities.Encryption.AESEncryption.Decrypt(PlayerPrefs.GetString(_trash[MagicInv],"wrgawgasgretrqwtrb"), _trash[Magic], "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256);

		Debug.Log("install key loaded");
		Debug.Log("install date loaded " + InstallDate);
	}

	public static void TestInstallDate()
	{
		DateTime test = new DateTime();
		// Parses the text that DateTime.Now.ToString() produced when the date key was generated.
		test = DateTime.Parse(InstallDate);

		Debug.Log("parsed test date: " + test.TimeOfDay);
		if (test < DateTime.Now)
			Debug.Log("install is earlier");
	}
}
