using System.Security.Cryptography;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Shared.Services;

/// <summary>
/// Generates random passwords that meet a password policy; the client's PasswordGenerator service and
/// the server's user creation call it with the policy that applies.
/// </summary>
public class PasswordGenerator
{
    private const string LowerCase = "abcdefghijkmnopqrstuvwxyz";
    private const string UpperCase = "ABCDEFGHJKLMNPQRSTUVWXYZ";
    private const string Numbers = "23456789";
    private const string Symbols = "!@#$%^&*()-_=+[]{};:,.?";
    private const int DefaultLength = 12;

    /// <summary>
    /// A null policy gives a password of the default length with letters, numbers and symbols.
    /// The length is the default one, raised to MinLength and to the sum of the required character
    /// counts, and lowered to MaxLength when that is still enough for the required characters.
    /// </summary>
    public string GenerateForPolicy(PasswordPolicy? policy)
    {
        var numbers = Math.Max(policy?.MinNumbers ?? 1, 0);
        var upperCase = Math.Max(policy?.MinUpperCase ?? 1, 0);
        var symbols = Math.Max(policy?.MinSymbols ?? 1, 0);
        // One lower-case letter at least, so the password always mixes letters in.
        var required = numbers + upperCase + symbols + 1;

        var length = Math.Max(DefaultLength, policy?.MinLength ?? 0);
        if (policy?.MaxLength is > 0 && policy.MaxLength < length)
            length = policy.MaxLength.Value;
        length = Math.Max(length, required);

        var chars = new List<char>(length);
        AddRandom(chars, Numbers, numbers);
        AddRandom(chars, UpperCase, upperCase);
        AddRandom(chars, Symbols, symbols);
        AddRandom(chars, LowerCase, 1);
        AddRandom(chars, LowerCase + UpperCase + Numbers + Symbols, length - chars.Count);

        // The required characters were added first, so the order is shuffled.
        for (var i = chars.Count - 1; i > 0; i--)
        {
            var j = RandomNumberGenerator.GetInt32(i + 1);
            (chars[i], chars[j]) = (chars[j], chars[i]);
        }
        return new string(chars.ToArray());
    }

    private static void AddRandom(List<char> chars, string set, int count)
    {
        for (var i = 0; i < count; i++)
            chars.Add(set[RandomNumberGenerator.GetInt32(set.Length)]);
    }
}
