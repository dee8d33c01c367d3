/*
 * Turns a string into its MD5 hash written as lowercase hex. The string is encoded as UTF-8 and
 * hashed with the framework MD5 provider. Each of the 16 hash bytes becomes two hex digits, giving
 * 32 characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace GarvaDex
{
    public static class MD5
    {
        /// <summary>
        /// Returns the MD5 hash of a string as hex.
        /// </summary>
        /// <param name="strToEncrypt">input</param>
        /// <returns>MD5(strToEncrypt)</returns>
        public static string Get(string strToEncrypt)
        {
            var ue = new UTF8Encoding();
            var bytes = ue.GetBytes(strToEncrypt);

            using var md5 = new MD5CryptoServiceProvider();
            var hashBytes = md5.ComputeHash(bytes);

            var sb = string.Empty;
            for (var i = 0; i < hashBytes.Length; i++)
                sb +=System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');

            return sb.PadLeft(32, '0');
        }
    }
}
