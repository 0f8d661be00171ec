using System;
using System.Security.Cryptography;
using System.Text;
using Java.IO;

namespace Download
{
	static class EncryptClass
	{
		internal const string Key = "ENCRYPTION_PASSPHRASE_PLACEHOLDER";

		/// <summary>
		/// The input must be Base64 text; bad input or a wrong key throws and nothing is returned.
		/// </summary>
		internal static string DecryptString (string message, string passphrase)
		{
			byte[] results;
			var utf8 = new UTF8Encoding ();
			// Step 1. We hash the passphrase using MD5
			// We use the MD5 hash generator as the result is a 128 bit byte array
			// which is a valid length for the TripleDES encoder we use below

			var hashProvider = new MD5CryptoServiceProvider ();
			// The 16-byte MD5 digest serves as a two-key TripleDES key.
			var tdesKey = hashProvider.ComputeHash (utf8.GetBytes (passphrase));

			// Step 2. Create a new TripleDESCryptoServiceProvider object

			var tdesAlgorithm = new TripleDESCryptoServiceProvider {
				// Step 3. Setup the decoder
				Key = tdesKey,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			// Step 4. Convert the input string to a byte[]
			var dataToDecrypt = Convert.FromBase64String (message);

			// Step 5. Attempt to decrypt the string            
			try {
				var decryptor = tdesAlgorithm.CreateDecryptor ();
				results = decryptor.TransformFinalBlock (dataToDecrypt, 0,dataToDecrypt.Length);

			} finally {
				// Runs even when decryption throws, so key material is cleared either way.
				tdesAlgorithm.Clear ();
				hashProvider.Clear ();
			}
			return utf8.GetString (results, 0, results.Length);
		}

	}
}
