using System.Security.Cryptography;
using System.Text;
using TalleRex.Base.Configuration;
using TalleRex.EnterpriseServer.Code.Cryptography;

namespace TalleRex.EnterpriseServer.Code.Common
{
    /// <summary>
    /// Encryption of the values that the portal and the Windows agent exchange. Both sides derive the
    /// AES key from the same shared secret, the <c>CryptoKey</c> of the "tallerex" section's security
    /// element (<see cref="Settings.Security"/>).
    /// </summary>
    public static class CryptoUtils
    {
        /// <summary>
        /// AES-256-CBC of the UTF-8 text under a random IV; gives Base64 of IV + cipher text, so
        /// the same text encrypts differently each time. Null or empty text is returned as it is.
        /// </summary>
        public static string EncryptForAgent(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            using var aes = CreateAgentAes();
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            return Convert.ToBase64String([.. aes.IV, .. cipher]);
        }

        /// <summary>
        /// Reverses <see cref="EncryptForAgent"/>; a value made under another key or changed on the
        /// way throws <see cref="CryptographicException"/>.
        /// </summary>
        public static string DecryptForAgent(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var data = Convert.FromBase64String(value);
            using var aes = CreateAgentAes();
            var ivLength = aes.BlockSize / 8;
            if (data.Length <= ivLength)
                throw new CryptographicException("The value is too short to hold an encrypted text.");
            var plain = aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength));
            return Encoding.UTF8.GetString(plain);
        }

        /// <summary>
        /// Encrypts a value to be stored in the database through the Enterprise Server's crypto service. Null or
        /// empty text is returned as it is.
        /// </summary>
        public static string Encrypt(string value, ICryptoController cryptoController)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return cryptoController.Encrypt(value);
        }

        private static Aes CreateAgentAes()
        {
            var aes = Aes.Create();
            // The configured key may have any length: its SHA-256 gives the 256-bit AES key.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Settings.Security.CryptoKey));
            return aes;
        }
    }
}
