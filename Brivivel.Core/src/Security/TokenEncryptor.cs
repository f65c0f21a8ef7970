/*
 * Builds and reads AES tokens through EncryptionUtility, using key and IV pairs from appSettings.
 * The admin-login pair encrypts a user name as is. The find-password pair encrypts an id joined to
 * an expiry time, and decryption reports whether that time has passed. Both decrypt paths turn
 * spaces back into plus signs and wrap any failure in ExceptionFacade.
 */
using System;
using System.Configuration;
using Brivivel.Exceptions;
using Brivivel.Security;

namespace Brivivel.Core.Security
{
    public class TokenEncryptor
    {
        #region Admin Login Token
        /// <summary>
        /// 登录Token加密函数
        /// </summary>
        /// <param name="username">用户名</param>
        public static string EncryptTokenForAdminLogin(string username)
        {
            // Encryption and decryption must read the same TokenKeyForAdminLogin and
            // TokenIvForAdminLogin values, or tokens made before a change no longer decrypt.
            var key = ConfigurationManager.AppSettings["TokenKeyForAdminLogin"];
            var iv = ConfigurationManager.AppSettings["TokenIvForAdminLogin"];
            return EncryptToken(username, key, iv);
        }

        /// <summary>
        /// 解密登录Token函数
        /// </summary>
        /// <param name="token">token</param>
        public static string DecryptTokenForAdminLogin(string token)
        {
            var key = ConfigurationManager.AppSettings["TokenKeyForAdminLogin"];
            var iv = ConfigurationManager.AppSettings["TokenIvForAdminLogin"];
            return DecryptToken(token, key, iv);
        }
        #endregion

        #region Timeliness Token
        /// <summary>
        /// TimelineToken加密
        /// </summary>
        /// <param name="timeliness">有效期</param>
        /// <param name="id">用户Id</param>
        public static string EncryptUserToken(double timeliness, long id)
        {
            var key = ConfigurationManager.AppSettings["TokenKeyForFindPassword"];
            var iv = ConfigurationManager.AppSettings["TokenIvForFindPassword"];
            return EncryptTimelinessToken(timeliness, id.ToString(), key, iv);
        }

        /// <summary>
        /// TimelineToken解密
        /// </summary>
        /// <param name="token">从用户链接中解析出的字符串</param>
        /// <param name="isTimeout">是否过期</param>
        public static long DecryptUserToken(string token, out bool isTimeout)
        {
            var key = ConfigurationManager.AppSettings["TokenKeyForFindPassword"];
            var iv = ConfigurationManager.AppSettings["TokenIvForFindPassword"];
            // A token without a usable comma comes back as an empty string. long.Parse rejects it
            // with a FormatException outside the wrapped block.
            return long.Parse(DecryptTimelinessToken(token, out isTimeout, key, iv));
        }

        /// <summary>
        /// TimelineToken加密
        /// </summary>
        /// <param name="timeliness">有效期</param>
        /// <param name="word">需要加密的串</param>
        /// <param name="key">加密Key</param>
        /// <param name="iv">IvKey</param>
        static string EncryptTimelinessToken(double timeliness, string word, string key, string iv)
        {
            // The expiry is local time plus timeliness hours, kept to the minute. For example, id
            // 42 with timeliness 2 at 10:15 encrypts "42," followed by the date and 12:15.
            var encryptString = word + "," + DateTime.Now.AddHours(timeliness).ToString("yyyy/MM/dd HH:mm");
            var cypherText = EncryptionUtility.SymmetricEncrypt(SymmetricEncryptType.AES, encryptString, iv, key);
            return cypherText;
        }
        /// <summary>
        /// 解析出有时效性的Token
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="isTimeout">Token是否已经过期</param>
        /// <param name="key">密钥Key</param>
        /// <param name="iv">IvKey</param>
        static string DecryptTimelinessToken(string token, out bool isTimeout, string key, string iv)
        {
            var result = string.Empty;
            // Starts as expired, so every path that cannot read a date reports a timeout.
            isTimeout = true;
            try
            {
                // Restores plus signs that arrive as spaces, as happens when a token in a URL
                // query string is form-decoded.
                token = token.Replace(" ", "+");
                var decryptString = EncryptionUtility.SymmetricDecrypt(SymmetricEncryptType.AES, token, iv, key);
                int endDateFlag = decryptString.IndexOf(',');
                // A comma at index 0, or no comma at all, leaves the result empty.
                if (endDateFlag > 0)
                {
                    result = decryptString.Substring(0, decryptString.IndexOf(','));
                    DateTime endDate;
                    // Parses the text from the first comma onward. If parsing fails, endDate stays
                    // DateTime.MinValue and the token counts as expired.
                    DateTime.TryParse(decryptString.Substring(decryptString.IndexOf(',')), out endDate);
                    // The token is expired once local time is later than the stored expiry.
                    isTimeout = DateTime.Compare(DateTime.Now, endDate) > 0;
                }
            }
            catch (Exception e)
            {
                throw new ExceptionFacade("解密操作的时候发生错误", e);
            }
            return result;
        }
        #endregion

        #region Token Encrypt
        /// <summary>
        /// Token加密函数
        /// </summary>
        /// <param name="encryptString">需要加密的字符串</param>
        /// <param name="key">加密key</param>
        /// <param name="iv">加密iv</param>
        static string EncryptToken(string encryptString, string key, string iv)
        {
            var clearText = encryptString;
            var cypherText = EncryptionUtility.SymmetricEncrypt(SymmetricEncryptType.AES, clearText, iv, key);
            return cypherText;
        }

        /// <summary>
        /// 普通Token解密
        /// </summary>
        /// <param name="key">加密key</param>
        /// <param name="iv">ivkey</param>
        /// <param name="token">需要解密的token</param>
        static string DecryptToken(string token, string key, string iv)
        {
            var result = string.Empty;
            try
            {
                // The same space-to-plus repair as the timed token, so both token kinds survive
                // URL decoding.
                token = token.Replace(" ", "+");
                result = EncryptionUtility.SymmetricDecrypt(SymmetricEncryptType.AES, token, iv, key);
            }
            catch (Exception e)
            {
                throw new ExceptionFacade("解密操作的时候发生错误", e);
            }
            return result;
        }
        #endregion
    }
}
