/*
 * Derives two index numbers from the digits of the device identifier, then uses OnGUI buttons to
 * try out AES round trips and to store an install key and install date in PlayerPrefs. The trash
 * list must be filled first, by generating or loading it, because every later button indexes
 * _trash with _magic, _magicInv or install-key digits. Generated trash strings are saved encrypted
 * under hashed names, so the load button can find them again in a later session.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using Utilities.Encryption;

public class TestScript : MonoBehaviour {

	private string _code;
	private  string _rndKey;
	private  byte[] _byteRndKey;
	private string _installDateKey;
	private string _installDate;
	private int _magic;
	private int _magicInv;
	/// <summary>
	/// The indices taken from Start stay between 11 and 99, so one batch of 100 trash strings is
	/// enough to cover them.
	/// </summary>
	private int _trashCount = 100;
	private List<string> _trash = new List<string>();
	private string _defaultkey = "YOUR_DEFAULT_KEY";

	// Use this for initialization
	void Start () {

		Debug.Log("device id: " + SystemInfo.deviceUniqueIdentifier);
		string s = SystemInfo.deviceUniqueIdentifier.ToString();
		int y = 0;
		string final = string.Empty;
		// Characters that are not digits fail TryParse and leave x at 0, so they add nothing, just
		// as '0' does. Only nonzero digits are counted in y and added to final.
		for (int i = 0; i < s.Length; i++)
		{
			int x;
			int.TryParse (s[i].ToString (), out x);
			if(x!=0)
			{
				y++;
				final += x;
			}
			_magic += x;           
		}

		// n is the whole-number average of the nonzero digits, so it is 1 to 9. Example: digits
		// 3,5,2 give a sum of 10, y = 3, n = 3 and final "352". Since final.Length is not greater
		// than 3, m is the last digit, 2, which gives _magic 23 and _magicInv 32.
		int n = _magic / y;
		Debug.Log ("Magic test: " + _magic);      
		Debug.Log ("Magic line: " + final);
		Debug.Log ("first: " + n);
		int m = 0;
		if (final.Length > n) {
			m = int.Parse (final [n].ToString ());
		} else {
			m = int.Parse (final [final.Length-1].ToString ());
		}
		_magic = m *10 + n;
		_magicInv = n * 10 + m;
		Debug.Log ("Magic: " + _magic);
		Debug.Log ("Magic inv: " + _magicInv);




	}

	private string GetValidKey(string item,string installKey){

		// installKey must have at least six characters, and positions 1 to 5 must be digits, each
		// choosing a trash entry from 0 to 9. The item's hash is mixed in with the device model,
		// the identifier and the graphics ID, and the result is the hash of the whole joined
		// string.
		string key = _trash [int.Parse (installKey [1].ToString ())] + 
			SystemInfo.deviceUniqueIdentifier.ToString() + 
			_trash [int.Parse (installKey [2].ToString ())] +
			SystemInfo.deviceModel.ToString() + 
			_trash [int.Parse (installKey [3].ToString ())] +
			SystemInfo.graphicsDeviceID.ToString() +
			_trash [int.Parse (installKey [4].ToString ())] +
			item.GetHashCode().ToString()+
			_trash [int.Parse (installKey [5].ToString ())];


		return key.GetHashCode ().ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		if(GUI.Button (new Rect(10,10,100,20), "Encode"))
		{
			_code = Utilities.Encryption.AESEncryption.Encrypt( "Hello world", "YOUR_TEST_PASSWORD", "YOUR_TEST_SALT", "SHA1", 7, "YOUR_INIT_VECTOR", 256);
			Debug.Log ("Code is: " + _code);
		}
		if(GUI.Button (new Rect(10,40,100,20), "Decode"))
		{
			string decode =  Utilities.Encryption.AESEncryption.Decrypt( _code, "YOUR_TEST_PASSWORD", "YOUR_TEST_SALT", "SHA1", 7, "YOUR_INIT_VECTOR", 256);
			Debug.Log ("Code is: " + decode);
		}
		if(GUI.Button (new Rect(10,70,100,20), "Generate trash keys"))
		{
			for(int i = 0;i<_trashCount;i++){
			
				using (var managed = new RijndaelManaged()){
					managed.GenerateKey();
					_byteRndKey = managed.Key;
				}
				// The random key bytes are stored as UTF-8 text, and this string becomes the trash
				// entry used as an index name and a password.
				_trash.Add(Encoding.UTF8.GetString(_byteRndKey));
				// Each entry is saved under the hash of "_trash" plus its index, which is the same
				// name the load button rebuilds.
				PlayerPrefs.SetString (("_trash"+i.ToString()).GetHashCode().ToString (), Utilities.Encryption.AESEncryption.Encrypt(_trash[i], _defaultkey, "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256));

			}
			Debug.Log("Trash keys generated");

		}
		if(GUI.Button (new Rect(10,100,100,20), "Get valide key"))
		{
			Debug.Log ("valid code: " + GetValidKey ("Episode2", _installDateKey));
		}

		if(GUI.Button (new Rect(10,130,100,20), "Generate date key"))
		{

			// The install key is the absolute hash of the current time as a decimal string, and
			// GetValidKey reads its digits.
			_installDateKey = Mathf.Abs( DateTime.Now.GetHashCode ()).ToString();
			// The key is stored under the name _trash[_magic] with password _trash[_magicInv]. The
			// date uses the same two entries the other way round, and the load button mirrors
			// both.
			PlayerPrefs.SetString (_trash [_magic], Utilities.Encryption.AESEncryption.Encrypt(_installDateKey, _trash [_magicInv], "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256));
			Debug.Log ("install key generated " + _installDateKey);

			_installDate = DateTime.Now.ToString();
			Debug.Log ("install date " + _installDate);
			PlayerPrefs.SetString (_trash[_magicInv], Utilities.Encryption.AESEncryption.Encrypt(_installDate, _trash [_magic], "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256));


		}

		if(GUI.Button (new Rect(10,160,100,20), "Load trash keys"))
		{
			for(int i = 0;i<_trashCount;i++){
				
				_trash.Add(Utilities.Encryption.AESEncryption.Decrypt( PlayerPrefs.GetString (("_trash"+i.ToString()).GetHashCode().ToString (), "12356sgsdfh345235"), _defaultkey, "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256));
			}
			Debug.Log("Trash keys loaded");
			
		}
		if(GUI.Button (new Rect(10,190,100,20), "Load date key"))
		{

			// If no saved value exists, GetString returns the given default string instead of a
			// stored one.
			_installDateKey =  Utilities.Encryption.AESEncryption.Decrypt(PlayerPrefs.GetString (_trash[_magic], "wrgawgasgretrqwtrb"), _trash[_magicInv], "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256);

			_installDate =  Utilities.Encryption.AESEncryption.Decrypt(PlayerPrefs.GetString (_trash[_magicInv], "wrgawgasgretrqwtrb"), _trash[_magic], "YOUR_SALT", "SHA1", 16, "YOUR_INIT_VECTOR", 256);

			Debug.Log ("install key loaded " + _installDateKey);
			Debug.Log ("install date loaded " + _installDate);
		}
		if(GUI.Button (new Rect(10,220,100,20), "Test date"))
		{
			DateTime dateTest = new DateTime ();

			// The date string written by the date-key or load button is parsed back. Parse throws
			// if neither button has run.
			dateTest = DateTime.Parse (_installDate);
			Debug.Log ("parsed test date: " + dateTest.TimeOfDay);
			if(dateTest < DateTime.Now)
				Debug.Log("install is earlier");
		}

	}

}
