using System.Security.Cryptography;

namespace TalleRex.Base.Utilities
{
    public static partial class SecurityUtils
    {
        /// <summary>
        /// A GUID of 128 bits from the cryptographic random number generator, for ids that must not
        /// be guessed (access tokens, OAuth and request sessions).
        /// </summary>
        public static Guid CreateSecureGuid()
        {
            Span<byte> bytes = stackalloc byte[16];
            RandomNumberGenerator.Fill(bytes);
            return new Guid(bytes);
        }
    }
}
