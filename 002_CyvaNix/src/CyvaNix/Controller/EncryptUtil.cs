/*
 * Encrypts ASCII text with DES under a fixed key and IV and returns the result as Base64; Decrypt
 * reverses this with the same key and IV. Both methods use the provider's default CBC mode and
 * PKCS7 padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CyvaNix.Controller
{
    static class EncryptUtil
    {
        internal static string Decrypt(string encrypted)
        {
            // Throws FormatException when the input is not valid Base64.
            var inputByteArray = Convert.FromBase64String(encrypted);
            var key = Encoding.ASCII.GetBytes("YOUR_KEY");
            var iv = Encoding.ASCII.GetBytes("YOUR_IV_");

            var ms = new MemoryStream(inputByteArray.Length);
            var des = new DESCryptoServiceProvider();
            var cs = new CryptoStream(ms, des.CreateDecryptor(key, iv),
                CryptoStreamMode.Read);
            ms.Write(inputByteArray, 0, inputByteArray.Length);
            // Rewinds the stream so the read-mode CryptoStream decrypts from the first byte.
            ms.Position = 0;

            var sr = new StreamReader(cs);
            var decrypted = sr.ReadToEnd();
            cs.Close();

            return decrypted;
        }

        internal static string Encrypt(string decrypted)
        {
            var inputByteArray = Encoding.ASCII.GetBytes(decrypted);
            var key = Encoding.ASCII.GetBytes("YOUR_KEY");
            var iv = Encoding.ASCII.GetBytes("YOUR_IV_");
            var ms = new MemoryStream(1024);
            var des = new DESCryptoServiceProvider();
            var cs = new CryptoStream(ms, des.CreateEncryptor(key, iv),
                CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Writes the final padded block, so a 5-byte input becomes 8 bytes of ciphertext and
            // 12 Base64 characters.
            cs.FlushFinalBlock();

            // After the flush, Position equals the ciphertext length.
            var buffer = new byte[(int) ms.Position];
            ms.Position = 0;
            ms.Read(buffer, 0, buffer.Length);
            cs.Close();
            return Convert.ToBase64String(buffer);
        }
    }
}
