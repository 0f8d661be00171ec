using System.Text;
using System.Security.Cryptography;

namespace Interface
{
    /// <summary>
    /// Keyed hashing for request signatures: HMAC-SHA256 of UTF-8 text, and lower-case hex.
    /// </summary>
    public static class HashUtils
    {
        public static byte[] GetKeyedHash(byte[] key, string data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
        }

        public static string ToHex(byte[] data)
        {
            var builder = new StringBuilder(data.Length * 2);
            foreach (var b in data)
            {
                builder.Append(b.ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
