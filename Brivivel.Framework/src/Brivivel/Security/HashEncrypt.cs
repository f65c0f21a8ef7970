/*
 * Computes an HMAC of a text with a key and returns it as lower-case hex; the algorithm is a
 * settable property and defaults to SHA-256.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Brivivel.Security
{
    /// <summary>
    /// Keyed hash (HMAC) of a text, written as lower-case hex; the communication server checks the
    /// tokens that the site makes with it.
    /// </summary>
    public class HashEncrypt
    {
        public HashEncrypt()
            : this(HashEncryptType.SHA256)
        {
        }

        public HashEncrypt(HashEncryptType hashEncryptType)
        {
            this.HashEncryptType = hashEncryptType;
        }

        public HashEncryptType HashEncryptType { get; set; }

        public string Encrypt(string key, string text)
        {
            // A null key or text is hashed as an empty string.
            using (HMAC hmac = CreateHmac(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                // BitConverter writes dash-separated upper-case pairs, so removing the dashes and
                // lowering the case gives 64 characters for SHA-256's 32 bytes and 32 for MD5.
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private HMAC CreateHmac(byte[] key)
        {
            switch (HashEncryptType)
            {
                case HashEncryptType.MD5:
                    return new HMACMD5(key);
                case HashEncryptType.SHA1:
                    return new HMACSHA1(key);
                case HashEncryptType.SHA384:
                    return new HMACSHA384(key);
                case HashEncryptType.SHA512:
                    return new HMACSHA512(key);
                // Any other value, SHA256 included, uses HMAC-SHA256.
                default:
                    return new HMACSHA256(key);
            }
        }
    }
}
