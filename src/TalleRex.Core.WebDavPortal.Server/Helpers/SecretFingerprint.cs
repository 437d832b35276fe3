using System.Security.Cryptography;
using System.Text;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

/// <summary>
/// What the password filter endpoints write to the log in place of a key: the first 8 hex digits of the key's
/// SHA-256, so that log lines of one key can be matched without the key itself being logged.
/// </summary>
public static class SecretFingerprint
{
    public static string Of(string secret)
    {
        if (string.IsNullOrEmpty(secret))
            return "(none)";

        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(secret)))[..8].ToLowerInvariant();
    }
}
