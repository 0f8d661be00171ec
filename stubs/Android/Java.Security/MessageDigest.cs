// Stands in for Java.Security.MessageDigest, over the .NET hash algorithms.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Java.Security
{
    public class MessageDigest : Java.Lang.Object
    {
        private readonly string algorithm;
        private MemoryStream input = new MemoryStream();

        private MessageDigest(string algorithm)
        {
            this.algorithm = algorithm;
        }

        public string Algorithm => algorithm;

        public static MessageDigest GetInstance(string algorithm)
        {
            using (var probe = Create(algorithm))
            {
            }
            return new MessageDigest(algorithm);
        }

        private static HashAlgorithm Create(string algorithm)
        {
            switch (algorithm.Replace("-", string.Empty).ToUpperInvariant())
            {
                case "MD5": return MD5.Create();
                case "SHA1": return SHA1.Create();
                case "SHA256": return SHA256.Create();
                case "SHA384": return SHA384.Create();
                case "SHA512": return SHA512.Create();
                default: throw new NoSuchAlgorithmException(algorithm + " MessageDigest not available");
            }
        }

        public void Update(byte[] input, int offset, int len) => this.input.Write(input, offset, len);

        public void Update(byte[] input) => Update(input, 0, input.Length);

        public byte[] Digest()
        {
            using (var hash = Create(algorithm))
            {
                var result = hash.ComputeHash(input.ToArray());
                Reset();
                return result;
            }
        }

        public byte[] Digest(byte[] input)
        {
            Update(input);
            return Digest();
        }

        public void Reset() => input = new MemoryStream();
    }

    public class NoSuchAlgorithmException : Exception
    {
        public NoSuchAlgorithmException(string message) : base(message)
        {
        }
    }
}
