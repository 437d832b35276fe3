using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Authenticator-app codes (TOTP, RFC 6238: HMAC-SHA1, 30-second steps, 6 digits, the form that the common
/// authenticator apps read from an otpauth URL). The shared secret is kept in the user's AuthenticatorOtpSecret.
/// </summary>
public class AuthOtpService : IAuthOtpService
{
    private const int StepSeconds = 30;
    private const int Digits = 6;
    private const string Issuer = "TalleRex";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public AuthOtpService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>Confirms a code of the signed-in user's authenticator (a guarded action asks for it).</summary>
    public bool ConfirmAuthOtp(string code, string ipAddress)
    {
        if (!_security.IsAuthenticated)
            return false;
        var secret = _db.Users.Where(u => u.UserID == _security.UserId).Select(u => u.AuthenticatorOtpSecret).FirstOrDefault();
        return VerifyCode(secret, code);
    }

    /// <summary>
    /// A new secret for the user to pair; nothing is stored until <see cref="SetAuthOtpSetup"/> gets a code made from it.
    /// </summary>
    public AuthOtpSetup GetAuthOtpSetup(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var userName = _db.Users.Where(u => u.UserID == userId).Select(u => u.Username).FirstOrDefault()
            ?? throw new ArgumentException($"User {userId} does not exist.", nameof(userId));

        var secret = Base32Encode(RandomNumberGenerator.GetBytes(20));
        var label = Uri.EscapeDataString($"{Issuer}:{userName}");
        return new AuthOtpSetup
        {
            Secret = secret,
            Url = $"otpauth://totp/{label}?secret={secret}&issuer={Uri.EscapeDataString(Issuer)}&digits={Digits}&period={StepSeconds}"
        };
    }

    /// <summary>Stores the secret once the app proves it holds it, and makes the authenticator the user's second factor.</summary>
    public bool SetAuthOtpSetup(int userId, string secret, string code)
    {
        _security.CheckUserAccess(_db, userId);
        if (!VerifyCode(secret, code))
            return false;

        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return false;
        user.AuthenticatorOtpSecret = secret;
        user.TwoFactorProvider = TwoFactorProvider.OTP.ToString();
        user.Changed = DateTime.UtcNow;
        _db.SaveChanges();
        return true;
    }

    public void ResetAuthOtpSetup(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return;
        user.AuthenticatorOtpSecret = null;
        if (Enum.TryParse(user.TwoFactorProvider, true, out TwoFactorProvider provider) && provider == TwoFactorProvider.OTP)
            user.TwoFactorProvider = TwoFactorProvider.None.ToString();
        user.Changed = DateTime.UtcNow;
        _db.SaveChanges();
    }

    /// <summary>
    /// Whether the code is the secret's code of this step or of the step before or after it (clock drift of the phone).
    /// Shared with the sign-in, which checks a user who is not signed in yet.
    /// </summary>
    internal static bool VerifyCode(string? secret, string? code)
    {
        if (string.IsNullOrWhiteSpace(secret) || string.IsNullOrWhiteSpace(code))
            return false;
        code = code.Replace(" ", "");
        if (code.Length != Digits || !code.All(char.IsDigit))
            return false;

        byte[] key;
        try
        {
            key = Base32Decode(secret);
        }
        catch (FormatException)
        {
            return false;
        }

        var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / StepSeconds;
        for (var drift = -1; drift <= 1; drift++)
        {
            if (CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(ComputeCode(key, step + drift)), Encoding.ASCII.GetBytes(code)))
                return true;
        }
        return false;
    }

    internal static string ComputeCode(byte[] key, long step)
    {
        var counter = BitConverter.GetBytes(step);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(counter);
        var hash = HMACSHA1.HashData(key, counter);
        var offset = hash[^1] & 0x0F;
        var binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        return (binary % 1_000_000).ToString("D6");
    }

    private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

    internal static string Base32Encode(byte[] data)
    {
        var result = new StringBuilder();
        int buffer = 0, bits = 0;
        foreach (var b in data)
        {
            buffer = (buffer << 8) | b;
            bits += 8;
            while (bits >= 5)
            {
                result.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                bits -= 5;
            }
        }
        if (bits > 0)
            result.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
        return result.ToString();
    }

    internal static byte[] Base32Decode(string text)
    {
        var clean = text.Trim().TrimEnd('=').Replace(" ", "").ToUpperInvariant();
        var bytes = new byte[clean.Length * 5 / 8];
        int buffer = 0, bits = 0, index = 0;
        foreach (var c in clean)
        {
            var value = Base32Alphabet.IndexOf(c);
            if (value < 0)
                throw new FormatException("The secret is not Base32.");
            buffer = (buffer << 5) | value;
            bits += 5;
            if (bits >= 8)
            {
                bytes[index++] = (byte)(buffer >> (bits - 8));
                bits -= 8;
            }
        }
        return bytes;
    }
}
