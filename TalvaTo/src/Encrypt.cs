using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace TalvaTo
{
	/// <summary>
	/// EncryptString and DecryptString must keep the same IV, key size, mode and key derivation, or
	/// earlier ciphertext can no longer be read.
	/// </summary>
	public static class Encrypt
	{
		#region Encryption information
		/// <summary>Password used to encrypt when none is provided.</summary>
		private const string defaultKey = "DEFAULT_KEY_PLACEHOLDER";
		/// <summary>Encryption algorythm uses this initialization vector to setup it's symmetric encryption/decryption.</summary>
		private const string initVector = "IV_PLACEHOLDER16";
		/// <summary>Number of bits to use to encrypt the string.</summary>
		private const int keysize = 256;
		#endregion

		#region Public static methods

		/// <summary>
		/// A null pass phrase means defaultKey. keysize / 8 gives 32 key bytes. The IV must be one
		/// block, 16 bytes at Rijndael's default 128-bit block, so initVector must encode to
		/// exactly 16 UTF-8 bytes. With no salt and a fixed IV, the same text and pass phrase
		/// always give the same Base64 output.
		/// </summary>
		public static string EncryptString(string plainText, string passPhrase = null)
		{
			if (passPhrase == null) passPhrase = defaultKey;
			// Convert strings into byte arrays.
			byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
			// A null plainText throws here.
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

			// Derive the key from the pass phrase without a salt.
			PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);

			// Generate encryption key.
			byte[] keyBytes = password.GetBytes(keysize / 8);

			// Create uninitialized Rijndael encryption object.
			RijndaelManaged destAlgorithm = new RijndaelManaged();

			// It is reasonable to set encryption mode to Cipher Block Chaining
			// (CBC). Use default options for other symmetric key parameters.
			destAlgorithm.Mode = CipherMode.CBC;

			// Generate encryptor from the existing key bytes and initialization 
			// vector. Key size will be defined based on the number of the key 
			// bytes.
			ICryptoTransform encryptor = destAlgorithm.CreateEncryptor(keyBytes, initVectorBytes);

			// Define memory stream which will be used to hold encrypted data.
			MemoryStream memoryStream = new MemoryStream();

			// Define cryptographic stream (always use Write mode for encryption).
			CryptoStream cryptoStream = new CryptoStream(memoryStream,
														 encryptor,
														 CryptoStreamMode.Write);
			// Start encrypting.
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

			// Finish encrypting.
			cryptoStream.FlushFinalBlock();

			// Convert our encrypted data from a memory stream into a byte array.
			byte[] cipherTextBytes = memoryStream.ToArray();

			// Close both streams.
			memoryStream.Close();
			cryptoStream.Close();

			// Convert encrypted data into a base64-encoded string.
			string cipherText = Convert.ToBase64String(cipherTextBytes);

			// Return encrypted string.
			return cipherText;
		}

		/// <summary>
		/// Decrypts a ciphertext string value.
		/// </summary>
		/// <param name="cipherText">Text which was encoded with Rijndael.</param>
		/// <param name="passPhrase">Password which was used with Rijndael to encrypt the text.</param>
		/// <returns></returns>
		public static string DecryptString(string cipherText, string passPhrase = null)
		{
			// cipherText must be Base64 from EncryptString; other text throws FormatException. A
			// different pass phrase usually fails on padding with a CryptographicException.
			if (passPhrase == null) passPhrase = defaultKey;
			// Convert strings defining encryption key characteristics into byte
			// arrays.
			byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);

			// Convert our ciphertext into a byte array.
			byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
			
			// Derive the key from the pass phrase without a salt.
			PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);

			// Generate decryption key.
			byte[] keyBytes = password.GetBytes(keysize / 8);

			// Create uninitialized Rijndael encryption object.
			RijndaelManaged symmetricKey = new RijndaelManaged();

			// It is reasonable to set encryption mode to Cipher Block Chaining
			// (CBC). Use default options for other symmetric key parameters.
			symmetricKey.Mode = CipherMode.CBC;

			// Generate decryptor from the existing key bytes and initialization
			// vector. Key size will be defined based on the number of the key
			// bytes.
			ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

			// Define memory stream which will be used to hold encrypted data.
			MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

			// Define cryptographic stream (always use Read mode for decryption).
			CryptoStream cryptoStream = new CryptoStream(memoryStream,
														 decryptor,
														 CryptoStreamMode.Read);

			// Since at this point we don't know what the size of decrypted data
			// will be, allocate the buffer long enough to hold ciphertext;
			// plaintext is never longer than ciphertext.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];

			// Start decrypting.
			int decryptedByteCount = cryptoStream.Read(plainTextBytes,
													   0,
													   plainTextBytes.Length);

			// Close both streams.
			memoryStream.Close();
			cryptoStream.Close();

			// Convert decrypted data into a string. 
			// Let us assume that the original plaintext string was UTF8-encoded.
			string plainText = Encoding.UTF8.GetString(plainTextBytes,
													   0,
													   decryptedByteCount);

			// Return decrypted string.   
			return plainText;
		}

		#endregion
	}
}
