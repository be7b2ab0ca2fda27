using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/*! \namespace Utilities.Encryption
* \brief This namespace contain class to encrypt and decrypt data using AES
*/
namespace Utilities.Encryption {
	/*! \class AESEncryption
 	* \brief Class for encrypt and decrypt
 	*/
	public static class AESEncryption 	{ 
		/*!
*  \fn public static string Encrypt (string PlainText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
*  \brief This method encrypts text with AES
*/
		public static string Encrypt(string PlainText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
		{
			// Null or empty input returns an empty string before any key derivation, so no cipher
			// work happens for it.
			if (string.IsNullOrEmpty(PlainText))
				return string.Empty;

			// The initialization vector's ASCII bytes must be exactly one block long (16 bytes for
			// the default Rijndael block size) or CreateEncryptor throws.
			byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
			byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(PlainText);

			PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(Password, saltValueBytes, HashAlgorithm, PasswordIterations);
			// KeySize is in bits; 256 gives a 32-byte key. It must be a size Rijndael accepts
			// (128, 192 or 256).
			byte[] keyBytes = derivedPassword.GetBytes(KeySize / 8);

			RijndaelManaged symmetricKey = new RijndaelManaged();
			symmetricKey.Mode = CipherMode.CBC;
			byte[] cipherTextBytes = null;

			using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes)) {
				using (MemoryStream memStream = new MemoryStream()) {
					using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write)) {
						cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
						// FlushFinalBlock writes the padded last block; reading the stream before
						// it would drop the tail of the cipher text.
						cryptoStream.FlushFinalBlock();
						cipherTextBytes = memStream.ToArray();
						memStream.Close();
						cryptoStream.Close();
					}
				}
			}

			symmetricKey.Clear();
			// Cipher text is returned as Base64 so it can be stored as a string; Decrypt expects
			// that form.
			return Convert.ToBase64String(cipherTextBytes);   
		}

		/*!
*  \fn public static string Decrypt(string CipherText, string Password, string Salt = "Kosher", string HashAlgorithm = "SHA1", int PasswordIterations = 2, string InitialVector = "OFRna73m*aze01xY", int KeySize = 256)
*  \brief This method decrypts text with AES
*/
		public static string Decrypt(string CipherText, string Password, string Salt = "Kosher", string HashAlgorithm = "SHA1", int PasswordIterations = 2, string InitialVector = "OFRna73m*aze01xY", int KeySize = 256)
		{
			// Mirrors Encrypt: empty cipher text decrypts to an empty string instead of failing in
			// Base64 parsing.
			if (string.IsNullOrEmpty(CipherText))
				return string.Empty;

			byte[] initialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
			byte[] saltValueBytes = Encoding.ASCII.GetBytes(Salt);
			// Throws FormatException if the input is not valid Base64.
			byte[] cipherTextBytes = Convert.FromBase64String(CipherText);

			// Salt, hash algorithm, iterations, IV and key size must match the values used in
			// Encrypt, or padding removal fails or the output is garbage.
			PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(Password, saltValueBytes, HashAlgorithm, PasswordIterations);
			byte[] keyBytes = derivedPassword.GetBytes(KeySize / 8);

			RijndaelManaged symmetricKey = new RijndaelManaged();  
            symmetricKey.Mode = CipherMode.CBC;

			// The cipher text length is an upper bound on the plain text length, since padding
			// only adds bytes.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];
			int byteCount;

			using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes)) {
				using (MemoryStream memStream = new MemoryStream(cipherTextBytes)) {
					using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read)) {
						// A single Read is relied on to return the whole plain text; byteCount is
						// the unpadded length used below.
						byteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
						memStream.Close();
						cryptoStream.Close();
					}
				}
			}

			symmetricKey.Clear();
			return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
		}
	}
}
