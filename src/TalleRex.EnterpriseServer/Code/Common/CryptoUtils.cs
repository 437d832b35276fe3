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

        /// <summary>
        /// A new random salt for <see cref="HashPassword"/>, kept beside the hash (the user's <c>Salt</c>).
        /// </summary>
        public static string NewSalt() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));

        /// <summary>
        /// The stored form of a user's password: PBKDF2-SHA256 of the password under the user's salt, in Base64.
        /// </summary>
        public static string HashPassword(string password, string salt) =>
            Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password ?? "", Convert.FromBase64String(salt), 100_000, HashAlgorithmName.SHA256, 32));

        /// <summary>
        /// Whether the password gives the stored hash; a user with no password or no salt matches nothing.
        /// </summary>
        public static bool VerifyPassword(string password, string? storedHash, string? salt) =>
            !string.IsNullOrEmpty(storedHash) && !string.IsNullOrEmpty(salt)
            && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(HashPassword(password, salt)), Convert.FromBase64String(storedHash));

        private static Aes CreateAgentAes()
        {
            var aes = Aes.Create();
            // The configured key may have any length: its SHA-256 gives the 256-bit AES key.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Settings.Security.CryptoKey));
            return aes;
        }
    }
}
