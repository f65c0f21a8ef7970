using System;
using System.Security.Cryptography;
using System.Text;

namespace Brivivel.Security
{
    /// <summary>
    /// Encryption helpers: MD5 digests and symmetric encryption of texts as Base64.
    /// </summary>
    public static class EncryptionUtility
    {
        /// <summary>
        /// MD5 32位加密(UTF-8 text, lower-case hex)
        /// </summary>
        public static string MD5(string str)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }

        /// <summary>
        /// 对称加密: the UTF-8 text encrypted with the key and iv (UTF-8 texts fitted to the
        /// algorithm's sizes), written as Base64.
        /// </summary>
        public static string SymmetricEncrypt(SymmetricEncryptType encryptType, string str, string ivString, string keyString)
        {
            using (SymmetricAlgorithm algorithm = CreateAlgorithm(encryptType, ivString, keyString))
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor())
            {
                byte[] input = Encoding.UTF8.GetBytes(str ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }

        /// <summary>
        /// 对称解密 of a text made by <see cref="SymmetricEncrypt"/> with the same type, iv and key.
        /// </summary>
        public static string SymmetricDecrypt(SymmetricEncryptType encryptType, string str, string ivString, string keyString)
        {
            using (SymmetricAlgorithm algorithm = CreateAlgorithm(encryptType, ivString, keyString))
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor())
            {
                byte[] input = Convert.FromBase64String(str);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }

        private static SymmetricAlgorithm CreateAlgorithm(SymmetricEncryptType encryptType, string ivString, string keyString)
        {
            SymmetricAlgorithm algorithm;
            switch (encryptType)
            {
                case SymmetricEncryptType.DES:
                    algorithm = DES.Create();
                    break;
                case SymmetricEncryptType.TripleDES:
                    algorithm = TripleDES.Create();
                    break;
                default:
                    algorithm = Aes.Create();
                    break;
            }

            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            algorithm.Key = FitBytes(keyString, algorithm.LegalKeySizes);
            algorithm.IV = Fit(Encoding.UTF8.GetBytes(ivString ?? string.Empty), algorithm.BlockSize / 8);
            return algorithm;
        }

        /// <summary>
        /// The key's bytes cut or zero-padded to the largest legal size that they reach (else the smallest).
        /// </summary>
        private static byte[] FitBytes(string text, KeySizes[] legalSizes)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            int size = 0;
            foreach (KeySizes keySizes in legalSizes)
            {
                for (int bits = keySizes.MinSize; bits <= keySizes.MaxSize; bits += Math.Max(keySizes.SkipSize, 1))
                {
                    int length = bits / 8;
                    if (size == 0 || (length <= bytes.Length && length > size))
                        size = length;
                    if (keySizes.SkipSize == 0)
                        break;
                }
            }

            return Fit(bytes, size);
        }

        private static byte[] Fit(byte[] bytes, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(bytes, result, Math.Min(bytes.Length, length));
            return result;
        }
    }
}
