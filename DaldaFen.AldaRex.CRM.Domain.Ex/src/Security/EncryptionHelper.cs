using System;
using System.Security.Cryptography;
using System.Text;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Security
{
    /// <summary>
    /// AES with a 256-bit key hashed from the given key, or from the built-in one when it is null.
    /// The output is Base64 of a random IV followed by the cipher text; null passes through.
    /// </summary>
    public static class EncryptionHelper
    {
        private const string DefaultKey = "DaldaFen.AldaRex.CRM";

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? DefaultKey));
            return aes;
        }

        public static string Encrypt(string text, string key = null)
        {
            if (text == null)
                return null;

            using (var aes = CreateAes(key))
            {
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string text, string key = null)
        {
            if (text == null)
                return null;

            var data = Convert.FromBase64String(text);
            using (var aes = CreateAes(key))
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv));
            }
        }
    }
}
