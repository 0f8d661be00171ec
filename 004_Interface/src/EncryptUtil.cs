/*
 * Turns strings into Base64 DES ciphertext and back, using the same fixed ASCII key and IV in both
 * directions, so Decrypt reverses Encrypt for ASCII text. Encryption writes through a CryptoStream
 * into memory. Decryption reads through a CryptoStream from a memory stream that holds the decoded
 * bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Interface
{
    internal static class EncryptUtil
    {
        internal static string Decrypt(string encrypted)
        {
            // Input that is not valid Base64 throws a FormatException here.
            byte[] data = Convert.FromBase64String(encrypted);
            byte[] bkey = Encoding.ASCII.GetBytes("KEY-HERE");
            byte[] biv = Encoding.ASCII.GetBytes("IV--HERE");
            MemoryStream memoryStream = new MemoryStream(data.Length);
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(bkey, biv), CryptoStreamMode.Read);
            memoryStream.Write(data, 0, data.Length);
            // The CryptoStream reads from the memory stream's current position, which is at the
            // end after the write, so the stream must be rewound first.
            memoryStream.Position = 0L;
            string result = new StreamReader(cryptoStream).ReadToEnd();
            cryptoStream.Close();
            return result;
        }

        internal static string Encrypt(string decrypted)
        {
            // Text is taken as ASCII, so each non-ASCII character is encrypted as a question mark
            // and cannot be recovered by Decrypt.
            byte[] data = Encoding.ASCII.GetBytes(decrypted);
            byte[] bkey = Encoding.ASCII.GetBytes("KEY-HERE");
            byte[] biv = Encoding.ASCII.GetBytes("IV--HERE");
            MemoryStream memoryStream = new MemoryStream(1024);
            DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(bkey, biv), CryptoStreamMode.Write);
            cryptoStream.Write(data, 0, data.Length);
            // FlushFinalBlock adds padding, so the output is made of whole 8-byte blocks: 5 input
            // bytes become 8, and exactly 8 become 16. The stream position then equals that
            // length, which sizes the copy below.
            cryptoStream.FlushFinalBlock();
            byte[] array = new byte[memoryStream.Position];
            memoryStream.Position = 0L;
            memoryStream.Read(array, 0, array.Length);
            cryptoStream.Close();
            return Convert.ToBase64String(array);
        }
    }
}
