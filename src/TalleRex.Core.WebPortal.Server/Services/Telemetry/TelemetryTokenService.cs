using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>What <see cref="TelemetryTokenService.Check"/> found in a viewer's subscribe token.</summary>
public enum TokenCheck
{
    OK,
    /// <summary>The token's expiry has passed.</summary>
    Expired,
    /// <summary>The signature does not match the Enterprise Server's public key.</summary>
    BadSignature,
    /// <summary>No public key could be had to check the token with.</summary>
    SigningKeyNotAvailable,
    /// <summary>Not a token, or one issued for another device or user.</summary>
    Invalid,
}

/// <summary>
/// Checks the subscribe tokens that the Enterprise Server signs (<c>v1.{deviceId}.{subject, Base64url}.{expiry, Unix
/// seconds}.{signature, Base64url}</c>, ECDSA P-256 with SHA-256 over the first four parts) with the public key that
/// <see cref="TelemetrySettingsProvider"/> last read.
/// </summary>
public class TelemetryTokenService
{
    private readonly TelemetrySettingsProvider _settings;

    public TelemetryTokenService(TelemetrySettingsProvider settings)
    {
        _settings = settings;
    }

    public TokenCheck Check(string? token, string userId, int deviceId)
    {
        var parts = token?.Split('.');
        if (parts is not { Length: 5 } || parts[0] != "v1")
            return TokenCheck.Invalid;

        var publicKey = _settings.TokenPublicKeyPem;
        if (string.IsNullOrEmpty(publicKey))
            return TokenCheck.SigningKeyNotAvailable;

        byte[] signature;
        string subject;
        try
        {
            signature = FromBase64Url(parts[4]);
            subject = Encoding.UTF8.GetString(FromBase64Url(parts[2]));
        }
        catch (FormatException)
        {
            return TokenCheck.Invalid;
        }

        using (var key = ECDsa.Create())
        {
            try
            {
                key.ImportFromPem(publicKey);
            }
            catch (ArgumentException)
            {
                return TokenCheck.SigningKeyNotAvailable;
            }

            var payload = Encoding.UTF8.GetBytes(string.Join('.', parts, 0, 4));
            if (!key.VerifyData(payload, signature, HashAlgorithmName.SHA256))
                return TokenCheck.BadSignature;
        }

        if (parts[1] != deviceId.ToString(CultureInfo.InvariantCulture) || !string.Equals(subject, userId, StringComparison.OrdinalIgnoreCase))
            return TokenCheck.Invalid;

        if (!long.TryParse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture, out var expires))
            return TokenCheck.Invalid;

        return DateTimeOffset.UtcNow.ToUnixTimeSeconds() < expires ? TokenCheck.OK : TokenCheck.Expired;
    }

    private static byte[] FromBase64Url(string value)
    {
        var base64 = value.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
    }
}
