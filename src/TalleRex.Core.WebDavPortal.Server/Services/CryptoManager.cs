/*
 * Small crypto helpers for the portal: hashing used for cache keys, agent encryption passed
 * through to CryptoUtils, random tokens and GUIDs.
 */
using TalleRex.EnterpriseServer.Code.Common;
using System;
using System.Security.Cryptography;
using System.Text;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class CryptoManager : IScopedService
    {
        /// <summary>
        /// Hashes the UTF-8 bytes and returns the 20-byte digest as a 28-character base64 string. A
        /// null input throws from GetBytes.
        /// </summary>
        public string SHA1(string plainText)
        {
            var data = Encoding.UTF8.GetBytes(plainText);
            HashAlgorithm hash = System.Security.Cryptography.SHA1.Create()!;
            byte[] hashArray = hash.ComputeHash(data);
            return Convert.ToBase64String(hashArray);
        }

        public string AgentEncrypt(string value)
            => CryptoUtils.EncryptForAgent(value);

        public string AgentDecrypt(string value)
            => CryptoUtils.DecryptForAgent(value);

        public string NewAuthToken()
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                // 64 random bytes encode to an 88-character base64 token that ends in "==".
                var key = new byte[64];
                rng.GetBytes(key);
                return Convert.ToBase64String(key);
            }
        }

        public Guid CreateSecureGuid()
            => TalleRex.Base.Utilities.SecurityUtils.CreateSecureGuid();
    }
}
